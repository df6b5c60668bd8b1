/*
 * Foe skill with the same shape as the drain skill but stronger. Damage is computed once from 130
 * percent of Pow as holy damage and dealt with the weapon-related effect. The actor then heals by
 * up to two thirds of it, within the same limits of target HP and three times HPMax.
 */
using UnityEngine;

public class SPMFeastBlood : SPM
{
	private SPMFeastBlood(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		rangeType = 1;
		aoeType = 1;
		sp = 32;
		name = "Feast on blood";
		description = "Irresistable damage absorbing many hitpoints from an opponent. (Pow).";
	}

	private static SPMFeastBlood singleton = null;

	public static SPMFeastBlood Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMFeastBlood(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			// Pow 30 gives a base of 390 / 10 = 39 before CalculateEffectiveDamage adjusts it.
			Damage damage = mReg.ce.CalculateEffectiveDamage(chrActor, chrTarget, chrActor.GetPow() * 13 / 10, CharConstants.ATK_TYPE_HOLY, true);
			// An effective 36 yields 24, cut to the target's HP if that is lower. The next line
			// caps it by the actor's room below 3 × HPMax and floors it at 0.
			int addHP = Mathf.Min(damage.amount * 2 / 3, chrTarget.GetHP());
			addHP = Mathf.Max(0, Mathf.Min(addHP, chrActor.GetHPMax() * 3 - chrActor.GetHP()));
			// Aggression grows by three fifths of the heal: a heal of 24 gives 14.
			chrActor.IncAgg(addHP * 3 / 5);
			mReg.ce.AttackWithPrecalculatedDmg(chrActor, chrTarget, damage.amount, damage.flagCritical, EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, false, true);
			// The HP display is queued at low priority, while the HP change itself is queued at
			// lowest priority.
			mReg.cmdQueue.AddEffectLowPrio(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrActor.GetX(), chrActor.GetY(), "HP", addHP, true, false);
			mReg.cmdQueue.DoHPChangeLowestPrio(chrActor, addHP);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMFeastBlood");
			}
		}
	}
}

/*
 * Foe skill that computes damage once from 80 percent of Pow and deals exactly that damage. It
 * then heals the actor by up to half of it, limited by the target's remaining HP and by a ceiling
 * of three times the actor's HPMax.
 */
using UnityEngine;

public class SPMDrainLife : SPM
{
	private SPMDrainLife(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		rangeType = 3;
		aoeType = 1;
		sp = 10;
		name = "Drain Life";
		description = "Weapon based damage absorbing hit points from an opponent. (Pow).";
	}

	private static SPMDrainLife singleton = null;

	public static SPMDrainLife Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMDrainLife(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			// Computing the damage first lets the heal come from the same amount the hit deals;
			// Pow 30 gives a base of 24.
			Damage damage = mReg.ce.CalculateEffectiveDamage(chrActor, chrTarget, chrActor.GetPow() * 8 / 10, chrActor.GetAtkType(), true);
			int addHP = Mathf.Min(damage.amount * 1 / 2, chrTarget.GetHP());
			// Clamp example: actor HPMax 50 and HP 145 leave room for 5, so a heal of 10 becomes
			// 5. Max(0, …) prevents a negative heal when HP already exceeds three times HPMax.
			addHP = Mathf.Max(0, Mathf.Min(addHP, chrActor.GetHPMax() * 3 - chrActor.GetHP()));
			// Aggression grows by two fifths of the heal: a heal of 5 gives 2.
			chrActor.IncAgg(addHP * 2 / 5);
			mReg.ce.AttackWithPrecalculatedDmg(chrActor, chrTarget, damage.amount, damage.flagCritical, EffectFactory.SPM_SKULL, flagPlaySound, false, true);
			mReg.cmdQueue.AddEffectLowestPrio(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrActor.GetX(), chrActor.GetY(), "HP", addHP, true, false);
			mReg.cmdQueue.DoHPChangeLowestPrio(chrActor, addHP);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMDrainLife");
			}
		}
	}
}

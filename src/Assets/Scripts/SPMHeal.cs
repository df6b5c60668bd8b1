/*
 * Friendly skill with the same flow as the first-aid skill, but with a larger heal of three times
 * Pow and more aggression per point healed. The result is capped by the target's missing HP and
 * forced to 0 when HP already exceeds HPMax.
 */
using UnityEngine;

public class SPMHeal : SPM
{
	private SPMHeal(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FRIEND;
		aiUsage = true;
		rangeType = 3;
		aoeType = 1;
		sp = 7;
		name = "Heal";
		description = "Restores a large amount of hit points for one target. (Pow).";
	}

	private static SPMHeal singleton = null;

	public static SPMHeal Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMHeal(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			// Pow 12 gives 36; a target at 50 of 70 HP receives min(36, 20) = 20.
			int healAmount = chrActor.GetPow() * 3;
			int realHealAmount = Mathf.Min(healAmount, chrTarget.GetHPMax() - chrTarget.GetHP());
			// Without this reset, HP above HPMax would make the amount negative, and the heal
			// would lower HP.
			if (chrTarget.GetHP() > chrTarget.GetHPMax())
			{
				realHealAmount = 0;
			}
			// Aggression grows by three fifths of the real heal: 20 gives 12.
			chrActor.IncAgg(realHealAmount * 3 / 5);
			if (chrActor.GetWpnCatalogId() == Item.CATALOG_ID_STAFFS)
			{
				mReg.cmdQueue.StartFrameSequenceAttack(chrActor, target);
			}
			mReg.cmdQueue.AddEffect(EffectFactory.SPM_HEAL, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), null, null, null, false);
			mReg.cmdQueue.AddEffect(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "HP", realHealAmount, true, false);
			mReg.cmdQueue.DoHPChangeLowPrio(chrTarget, realHealAmount);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMHeal");
			}
		}
	}
}

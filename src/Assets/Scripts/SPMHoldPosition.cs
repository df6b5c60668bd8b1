/*
 * Friendly skill that gives the target equal physical and bow defense buffs of a third of the
 * actor's Pow for BuffConstants.TURN turns. It then queues a shield effect and one attribute
 * effect labeled Def%.
 */
using UnityEngine;

public class SPMHoldPosition : SPM
{
	private SPMHoldPosition(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FRIEND;
		aiUsage = false;
		rangeType = 0;
		aoeType = 1;
		sp = 7;
		name = "Hold Position";
		description = "Increases physical and bow defense slightly for 1 turn. (Pow).";
	}

	private static SPMHoldPosition singleton = null;

	public static SPMHoldPosition Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMHoldPosition(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			// Truncating division: Pow 20 gives 6 and Pow 2 gives 0, which still adds zero-valued
			// buffs.
			int value = chrActor.GetPow() / 3;
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.DPHY, value, BuffConstants.TURN));
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.DBOW, value, BuffConstants.TURN));
			mReg.cmdQueue.AddEffect(EffectFactory.SPM_SHIELD, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), null, null, null, false);
			// One display stands for both buffs, since they share the same value.
			mReg.cmdQueue.AddEffect(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "Def%", value, false, false);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMHoldPosition");
			}
		}
	}
}

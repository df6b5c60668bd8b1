/*
 * Friendly skill that raises the Atk of the character at the target coordinate by 45 percent of
 * the actor's Pow. The buff lasts 2 turns when the actor targets itself and BuffConstants.TURN
 * turns otherwise. An attribute effect with the same value is queued.
 */
using UnityEngine;

public class SPMEncourage : SPM
{
	private SPMEncourage(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FRIEND;
		aiUsage = false;
		rangeType = 0;
		aoeType = 3;
		sp = 18;
		name = "Encourage";
		description = "Increases the attack strength of surrounding units and the unit itself for one turn. (Pow).";
	}

	private static SPMEncourage singleton = null;

	public static SPMEncourage Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMEncourage(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			// Pow 20 gives 900 / 100 = 9.
			int buffValue = chrActor.GetPow() * 45 / 100;
			// This is a reference comparison: only the actor's own Char object gets the 2-turn
			// duration.
			if (chrActor == chrTarget)
			{
				mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.ATK, buffValue, 2));
			}
			else
			{
				mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.ATK, buffValue, BuffConstants.TURN));
			}
			mReg.cmdQueue.AddEffect(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "Atk", buffValue, true, true);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMEncourage");
			}
		}
	}
}

/*
 * Foe skill that attacks with the actor's Atk and then lowers the target's Atk by a Pow-based
 * percentage for BuffConstants.TURN turns, showing the change as an attribute effect. Any
 * exception is swallowed, and steps that already ran are not undone.
 */
using UnityEngine;

public class SPMCripplingShot : SPM
{
	private SPMCripplingShot(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		rangeType = 4;
		aoeType = 1;
		sp = 6;
		name = "Crippling Shot";
		description = "Reduces an opponent's attack value for 1 turn and inflicts normal damage. (Pow, Atk).";
	}

	private static SPMCripplingShot singleton = null;

	public static SPMCripplingShot Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMCripplingShot(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk(), chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
			// The target's Atk is read after the attack call and scaled by the actor's Pow as a
			// percentage: target Atk 40 and actor Pow 25 give -(1000) / 100 = -10. The same value
			// drives both the buff and the displayed number.
			int buffValue = -(chrTarget.GetAtk() * chrActor.GetPow()) / 100;
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.ATK, buffValue, BuffConstants.TURN));
			mReg.cmdQueue.AddEffect(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "Atk", buffValue, true, false);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMCripplingShot");
			}
		}
	}
}

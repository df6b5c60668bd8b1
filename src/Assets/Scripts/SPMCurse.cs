/*
 * Foe skill that plays the attack animation and hits with the actor's Atk. It then applies two
 * 2-turn debuffs to the target's Atk and Pow, each scaled by the actor's Pow as a percentage. One
 * attribute effect per debuff is queued at lowest priority.
 */
using UnityEngine;

public class SPMCurse : SPM
{
	private SPMCurse(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		rangeType = 1;
		aoeType = 1;
		sp = 7;
		name = "Weakening Bite";
		description = "Reduces an opponent's Atk and Pow value for 2 turns and inflict Atk based damage. (Pow, Atk).";
	}

	private static SPMCurse singleton = null;

	public static SPMCurse Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMCurse(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			mReg.cmdQueue.StartFrameSequenceAttack(chrActor, target);
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk(), chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, false, false, true);
			// Both values use the target's stats as read after the attack: target Atk 30 and Pow
			// 20 with actor Pow 50 give -15 and -10.
			int atkBuffValue = -(chrTarget.GetAtk() * chrActor.GetPow()) / 100;
			int powBuffValue = -(chrTarget.GetPow() * chrActor.GetPow()) / 100;
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.ATK, atkBuffValue, 2));
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.POW, powBuffValue, 2));
			// The displayed values match the buffs exactly, because the same variables feed both.
			mReg.cmdQueue.AddEffectLowestPrio(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "Atk", atkBuffValue, true, false);
			mReg.cmdQueue.AddEffectLowestPrio(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "Pow", powBuffValue, true, false);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMCurse");
			}
		}
	}
}

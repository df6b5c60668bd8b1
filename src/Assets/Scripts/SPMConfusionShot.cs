/*
 * Foe skill that hits with the actor's plain Atk, then rolls a separate chance to end the target's
 * turn. The roll does not depend on how the attack turned out. On success a distract effect is
 * queued and the target is marked as finished; otherwise a failure effect is queued.
 */
using UnityEngine;

public class SPMConfusionShot : SPM
{
	private SPMConfusionShot(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		rangeType = 4;
		aoeType = 1;
		sp = 11;
		name = "Confusion Shot";
		description = "An attack with 55% + Lvl% chance to instantly end the turn of an opponent. Critical hit impossible (Atk, Lvl).";
	}

	private static SPMConfusionShot singleton = null;

	/// <summary>
	/// Returns the first instance ever built; the reg and id passed on later calls are ignored.
	/// </summary>
	public static SPMConfusionShot Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMConfusionShot(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk(), chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, false, false, true);
			int rnd = Randomizer.getInt(1, 100);
			// The success threshold is 55 plus the actor's level: at level 10, any roll of 65 or
			// less ends the target's turn.
			if (rnd <= 55 + chrActor.GetLvl())
			{
				mReg.cmdQueue.AddEffect(EffectFactory.SPM_DISTRACT, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), null, null, null, false);
				mReg.cmdQueue.SetFinishedTurnChar(chrTarget, true);
			}
			else
			{
				mReg.cmdQueue.AddEffect(EffectFactory.BAS_FAILURE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), null, null, null, false);
			}
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMConfusionShot");
			}
		}
	}
}

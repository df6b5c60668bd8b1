/*
 * Friendly skill that adds aggression and rolls a Pow-based chance. On success it plays a staff
 * animation when a staff is equipped, queues a cure effect and passes the target to
 * buffList.RemoveBuffs. On a failed roll only a failure effect is queued and the method returns
 * early.
 */
using UnityEngine;

public class SPMCure : SPM
{
	private SPMCure(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FRIEND;
		aiUsage = true;
		rangeType = 3;
		aoeType = 1;
		sp = 6;
		name = "Cure";
		description = "Chance to remove all attribute related debuffs from the target. (Pow).";
	}

	private static SPMCure singleton = null;

	public static SPMCure Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMCure(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			// Aggression rises by the actor's Atk before the roll, so even a failed cure adds it.
			chrActor.IncAgg(chrActor.GetAtk());
			int rnd = Randomizer.getInt(1, 100);
			// The cure fails when the roll exceeds 30 plus Pow: with Pow 20, rolls above 50 fail.
			if (rnd > 30 + chrActor.GetPow())
			{
				mReg.cmdQueue.AddEffect(EffectFactory.BAS_FAILURE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), null, null, null, false);
				return;
			}
			if (chrActor.GetWpnCatalogId() == Item.CATALOG_ID_STAFFS)
			{
				mReg.cmdQueue.StartFrameSequenceAttack(chrActor, target);
			}
			mReg.cmdQueue.AddEffect(EffectFactory.SPM_CURE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), null, null, null, false);
			mReg.buffList.RemoveBuffs(chrTarget);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMCure");
			}
		}
	}
}

/*
 * Rolls a chance to end one foe's turn at once. On success it queues a distract effect and marks
 * the target's turn as finished; on failure it queues a failure effect.
 */
using System;
using UnityEngine;

/**
 * chance to end one foe's turn
 */
public class SPMBewitch : SPM
{
	private SPMBewitch(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		
		rangeType = 3;
		aoeType = 1;
		sp = 16;
		
		name = "Bewitch";
		description = "65% + Lvl% chance to instantly end the turn of an opponent.";
	}
	
	private static SPMBewitch singleton = null;
	
	/// <summary>
	/// The first call builds the singleton; reg and id from later calls are ignored.
	/// </summary>
	public static SPMBewitch Create(SystemRegistry reg, int id)
	{
		if(singleton == null)
		{
			singleton = new SPMBewitch(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrDefender = mReg.charList.Get(target);
			
			// The roll is compared against 65 + Lvl. At level 10 a roll of 75 or less succeeds,
			// and from level 35 the threshold reaches 100.
			int chanceInPercent = Randomizer.getInt(1, 100);
			
			// frame-based animation
			if(chrActor.GetWpnCatalogId() == Item.CATALOG_ID_STAFFS)
			{
				// This staff animation is queued per target, in addition to the high attack
				// sequence that Execute queues for staff users.
				mReg.cmdQueue.StartFrameSequenceAttack(chrActor, target);
			}
			
			if(chanceInPercent <=  65 + chrActor.GetLvl() )
			{
				mReg.cmdQueue.AddEffect(EffectFactory.SPM_DISTRACT, flagPlaySound, chrDefender.GetX(), chrDefender.GetY(), null, null, null, false);
				mReg.cmdQueue.SetFinishedTurnChar(chrDefender, true);
			}
			else
				mReg.cmdQueue.AddEffect(EffectFactory.BAS_FAILURE, flagPlaySound, chrDefender.GetX(), chrDefender.GetY(), null, null, null, false);
		}
		catch
		{
			if(GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception SPMBewitch");
		}
	}
}

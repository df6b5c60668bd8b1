/*
 * Swaps the caster's position with the unit on the target tile. It queues teleport effects at both
 * tiles and then the position exchange.
 */
using System;
using UnityEngine;

/**
 * switch positions
 */
public class SPMChangePositions : SPM
{
	private SPMChangePositions(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FRIEND;
		aiUsage = false;
		
		rangeType = 3;
		aoeType = 1;
		sp = 6;
		
		name = "Change position";
		description = "Exchanges the unit's position with a friend or foe.";
	}
	
	private static SPMChangePositions singleton = null;
	
	/// <summary>
	/// The first call builds the singleton; reg and id from later calls are ignored.
	/// </summary>
	public static SPMChangePositions Create(SystemRegistry reg, int id)
	{
		if(singleton == null)
		{
			singleton = new SPMChangePositions(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			// Execute only calls this for occupied, visible tiles, so a unit is present here.
			Char chrDefender = mReg.charList.Get(target);
			
			// frame-based animation
			if(chrActor.GetWpnCatalogId() == Item.CATALOG_ID_STAFFS)
			{
				mReg.cmdQueue.StartFrameSequenceAttack(chrActor, target);
			}
			
			// effect artifically created 
			mReg.cmdQueue.AddEffect(EffectFactory.SPM_TELEPORT, flagPlaySound, chrActor.GetX(), chrActor.GetY(), null, null, null, true);
			mReg.cmdQueue.AddEffect(EffectFactory.SPM_TELEPORT, flagPlaySound, chrDefender.GetX(), chrDefender.GetY(), null, null, null, false);
			
			// No experience setback applies here, because the target type is friend rather than
			// foe.
			mReg.cmdQueue.ChangePositions(chrActor, chrDefender);
		}
		catch
		{
			if(GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception SPMChangePosition");
		}
	}
}

/*
 * Field-targeting skill that fills an empty tile. An allied caster brings the unit named in
 * mReg.action.allyCallName out of the ally pool. Any other caster spawns a random class from the
 * spawn pool, which uses up one remaining spawn. A teleport effect is queued at the tile in both
 * cases.
 */
using System;
using UnityEngine;

/**
 * Calls an ally or a spawned unit onto a free field
 */
public class SPMAllyCall : SPM
{
	private SPMAllyCall(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_UNOCCUPIED_FIELD;
		aiUsage = true;
		
		rangeType = 2;
		aoeType = 1;
		sp = 25;
		
		name = "Ally Call";
		description = "Calls an ally from the barracks to your side.";
	}
	
	private static SPMAllyCall singleton = null;
	
	/// <summary>
	/// The first call builds the singleton; reg and id from later calls are ignored.
	/// </summary>
	public static SPMAllyCall Create(SystemRegistry reg, int id)
	{
		if(singleton == null)
		{
			singleton = new SPMAllyCall(reg, id);
		}
		return singleton;
	}
	
	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{			
			mReg.cmdQueue.StartFrameSequenceAttack(chrActor, target);
			
			// effect artifically created 
			mReg.cmdQueue.AddEffect(EffectFactory.SPM_TELEPORT, flagPlaySound, target.GetX(), target.GetY(), null, null, null, true);
			
			// The allied path raises the caster's aggro by 15 + 4 * Lvl; level 5 gives 35.
			if(chrActor.IsAlly())
			{
				String allyName = mReg.action.allyCallName;
				Char chrAlly = mReg.allyPool.GetCharByName(allyName);
				mReg.cmdQueue.ForceActivateAlly(chrAlly, target);
				chrActor.IncAgg(15 + chrActor.GetLvl() * 4);
			}
			else
			{
				mReg.ee.DecreaseNoOfRemainingSpawns();
				byte classId = mReg.ee.GetRandomClassId();
				// The spawn level is at least 1 and at most the caster's level. A spawn level of 0
				// with caster level 3 gives 1; a spawn level of 8 with caster level 3 gives 3.
				int spawnLvl = Mathf.Max(1, mReg.sm.GetSpawnLvl() );
				spawnLvl = Mathf.Min(spawnLvl, chrActor.GetLvl() );
				mReg.cmdQueue.AddCharToBattlefield(classId, spawnLvl, chrActor.GetFaction(), target.GetX(), target.GetY(), false, true);
			}
		}
		catch
		{
			if(GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception SPMAllyCall");
		}
	}
}

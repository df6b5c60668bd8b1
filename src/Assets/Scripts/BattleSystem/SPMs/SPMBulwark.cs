/*
 * Friend-targeting skill that adds one-turn buffs lifting the target's physical, bow and magical
 * defense each to 80. It then shows the largest of the three gains.
 */
using System;
using UnityEngine;

/**
 * Skill
 * Raises Phy, Bow and Mag defense for one turn
 */
public class SPMBulwark : SPM
{
	private SPMBulwark(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FRIEND;
		aiUsage = true;
		
		rangeType = 0;
		aoeType = 1;
		sp = 28;
		
		name = "Bulwark";
		description = "Protects almost entirely from Phy, Bow and Mag damage for 1 turn.";
	}
	
	private static SPMBulwark singleton = null;
	
	/// <summary>
	/// The first call builds the singleton; reg and id from later calls are ignored.
	/// </summary>
	public static SPMBulwark Create(SystemRegistry reg, int id)
	{
		if(singleton == null)
		{
			singleton = new SPMBulwark(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);

			// Each gain is the gap up to 80. DefPhy 30 gives +50, and a defense already at 80 or
			// more gives 0.
			int defPhy = Mathf.Max(0, 80 - chrTarget.GetDefPhy());
			int defBow = Mathf.Max(0, 80 - chrTarget.GetDefBow());
			int defMag = Mathf.Max(0, 80 - chrTarget.GetDefMag());
			
			// raise defense up to 80%
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.DPHY, defPhy, BuffConstants.TURN) );
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.DBOW, defBow, BuffConstants.TURN) );
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.DMAG, defMag, BuffConstants.TURN) );
			
			mReg.cmdQueue.AddEffect(EffectFactory.SPM_SHIELD, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), null, null, null, false);
			// The number shown is the largest of the three gains; with gains 50, 20 and 0 it shows
			// 50.
			mReg.cmdQueue.AddEffect(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "Def%", Mathf.Max(defPhy,Mathf.Max(defBow,defMag)), true, false);
		}
		catch
		{
			if(GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception SPMBulwark");
		}
	}
}

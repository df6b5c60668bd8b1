/*
 * Converts part of the caster's current HP into holy-type damage on one foe. The caster then loses
 * the same amount through lowest-priority queued effects.
 */
using System;
using UnityEngine;

/**
 * uses health power to inflict damage
 */
public class SPMBloodBolt : SPM
{
	private SPMBloodBolt(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		
		rangeType = 3;
		aoeType = 1;
		sp = 16;
		
		name = "Blood bolt";
		description = "Uses the unit's hit points to inflict irresistible damage on one opponent. (Pow).";
	}
	
	private static SPMBloodBolt singleton = null;
	
	/// <summary>
	/// The first call builds the singleton; reg and id from later calls are ignored.
	/// </summary>
	public static SPMBloodBolt Create(SystemRegistry reg, int id)
	{
		if(singleton == null)
		{
			singleton = new SPMBloodBolt(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrDefender = mReg.charList.Get(target);
			
			// percentage of hp is pow, at most 85
			int percentagePow = Mathf.Min(85, chrActor.GetPow() );
			
			// The percentage is Pow capped at 85. With HP 60 and Pow 40, the target takes 60 * 40
			// / 100 = 24 and the caster loses 24.
			int atq = chrActor.GetHP() * percentagePow / 100;
			
			int hpChange = -atq;
			
			// irresistable attack
			mReg.ce.Attack(chrActor, chrDefender, atq, CharConstants.ATK_TYPE_HOLY, EffectFactory.ATK_BLOOD_BOLT, flagPlaySound, false, true, true);
			
			// apply hp damage to actor
			mReg.cmdQueue.AddEffectLowestPrio(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrActor.GetX(), chrActor.GetY(), "HP", hpChange, true, false);
			
			// hpChange is negated from the damage, so the caster's loss always equals the damage
			// dealt.
			mReg.cmdQueue.DoHPChangeLowestPrio(chrActor, hpChange);
		}
		catch
		{
			if(GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception SPMBloodBolt");
		}
	}
}

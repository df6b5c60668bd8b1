/*
 * Area attack on foes at Atk * 82 / 100 per target; Atk 25 gives 2050 / 100 = 20.
 */
using System;
using UnityEngine;

/**
 * decreased atk on multiple targets
 */
public class SPMArrowHail : SPM
{
	private SPMArrowHail(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		
		rangeType = 3;
		aoeType = 4;
		sp = 16;
		
		name = "Arrow Hail";
		description = "Decreased damage to multiple opponents. (Atk).";
	}
	
	private static SPMArrowHail singleton = null;
	
	/// <summary>
	/// The first call builds the singleton; reg and id from later calls are ignored.
	/// </summary>
	public static SPMArrowHail Create(SystemRegistry reg, int id)
	{
		if(singleton == null)
		{
			singleton = new SPMArrowHail(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			// The effect sound is passed as true for every target, overriding the
			// first-target-only flag that Execute provides.
			Char chrDefender = mReg.charList.Get(target);
			
			// force play effect sound
			mReg.ce.Attack(chrActor, chrDefender, chrActor.GetAtk() * 82 / 100, chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), true, false, true, true);
		}
		catch
		{
			if(GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception SPMArrowHail");
		}
	}
}

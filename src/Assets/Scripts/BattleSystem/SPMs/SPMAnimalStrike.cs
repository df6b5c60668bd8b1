/*
 * Single-target foe strike with attack power Atk * 120 / 100. Integer division truncates, so Atk
 * 17 gives 2040 / 100 = 20.
 */
using System;
using UnityEngine;

/**
 * increased atk on one attack
 */
public class SPMAnimalStrike : SPM
{
	private SPMAnimalStrike(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		
		rangeType = 1;
		aoeType = 1;
		sp = 12;
		
		name = "Duo Strike";
		description = "A combined strike from rider and mount. (Atk).";
	}
	
	private static SPMAnimalStrike singleton = null;
	
	/// <summary>
	/// The first call builds the singleton; reg and id from later calls are ignored.
	/// </summary>
	public static SPMAnimalStrike Create(SystemRegistry reg, int id)
	{
		if(singleton == null)
		{
			singleton = new SPMAnimalStrike(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrDefender = mReg.charList.Get(target);
			mReg.ce.Attack(chrActor, chrDefender, chrActor.GetAtk() * 120 / 100, chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
		}
		catch
		{
			if(GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception SPMAnimalStrike");
		}
	}
}

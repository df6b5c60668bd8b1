/*
 * Single-target foe attack with attack power Atk * 5 / 4 + 2; for example, Atk 20 gives 25 + 2 =
 * 27.
 */
using System;
using UnityEngine;

/**
 * increased atk on one attack
 */
public class SPMAimedShot : SPM
{
	private SPMAimedShot(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		
		rangeType = 4;
		aoeType = 1;
		sp = 8;
		
		name = "Aimed Shot";
		description = "Increased damage to one enemy. (Atk).";
	}
	
	private static SPMAimedShot singleton = null;
	
	/// <summary>
	/// Only the first call constructs the instance; later calls return it and ignore their reg and
	/// id.
	/// </summary>
	public static SPMAimedShot Create(SystemRegistry reg, int id)
	{
		if(singleton == null)
		{
			singleton = new SPMAimedShot(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		// Any exception during the attack is swallowed and only logged.
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			
			// attack
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk() * 5 / 4 + 2, chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
		}
		catch
		{
			if(GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception SPMAimedShot");
		}
	}
}

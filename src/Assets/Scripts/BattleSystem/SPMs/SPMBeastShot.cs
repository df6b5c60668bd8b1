/*
 * Single-target foe shot that keeps the actor's attack type and Atk unless the target's race is
 * monster or animal. For those races the shot switches to holy type at Atk * 17 / 10; Atk 20 gives
 * 34.
 */
using System;
using UnityEngine;

/**
 * increased atk against monsters and animals
 */
public class SPMBeastShot : SPM
{
	private SPMBeastShot(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		
		rangeType = 4;
		aoeType = 1;
		sp = 12;
		
		name = "Beast Shot";
		description = "A bow shot with devastating damage to monsters and animals. (Atk).";
	}
	
	private static SPMBeastShot singleton = null;
	
	/// <summary>
	/// The first call builds the singleton; reg and id from later calls are ignored.
	/// </summary>
	public static SPMBeastShot Create(SystemRegistry reg, int id)
	{
		if(singleton == null)
		{
			singleton = new SPMBeastShot(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrDefender = mReg.charList.Get(target);
			
			// default
			int atkType = chrActor.GetAtkType();
			int atk = chrActor.GetAtk();
			
			// monsters and animals are especially weak
			if(chrDefender.GetRace() == CharConstants.RACE_MONSTER || chrDefender.GetRace() == CharConstants.RACE_ANIMAL)
			{
				// Only the attack type and power change; the weapon-based effect id stays the
				// same.
				atkType = CharConstants.ATK_TYPE_HOLY;
				atk = chrActor.GetAtk() * 17 / 10;
			}
			mReg.ce.Attack(chrActor, chrDefender, atk, atkType, EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
		}
		catch
		{
			if(GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception SPMBeastShot");
		}
	}
}

/*
 * Single-target foe strike at plain Atk. Against a target wearing robes it uses Atk * 7 / 5
 * instead, so Atk 15 gives 21.
 */
using System;
using UnityEngine;

/**
 * strike with increased atk against cloth armor
 */
public class SPMAssassinate : SPM
{
	private SPMAssassinate(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		
		rangeType = 1;
		aoeType = 1;
		sp = 8;
		
		name = "Assassinate";
		description = "A well-aimed strike that cannot be countered. Devastating damage to units with cloth armor. (Atk).";
	}
	
	private static SPMAssassinate singleton = null;
	
	/// <summary>
	/// The first call builds the singleton; reg and id from later calls are ignored.
	/// </summary>
	public static SPMAssassinate Create(SystemRegistry reg, int id)
	{
		if(singleton == null)
		{
			singleton = new SPMAssassinate(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrDefender = mReg.charList.Get(target);
			// Plain Atk is the default for targets wearing any armor other than robes.
			int atq = chrActor.GetAtk();
			
			if(chrDefender.GetArmorCatalogId() == Item.CATALOG_ID_ROBES)
			{
				atq = chrActor.GetAtk() * 7 / 5;
			}
			mReg.ce.Attack(chrActor, chrDefender, atq, chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, false, true, true);
		}
		catch
		{
			if(GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception SPMAssassinate");
		}
	}
}

/*
 * Toggles the caster's attack type between physical and magical at no SP cost. The AI does not use
 * it, and the target tile is ignored.
 */
using System;
using UnityEngine;

/**
 * Change Atk Type ( mag or physical)
 */
public class SPMChangeBlade : SPM
{
	private SPMChangeBlade(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FRIEND;
		aiUsage = false;
		
		rangeType = 0;
		aoeType = 1;
		sp = 0;
		
		name = "Change Blade";
		description = "Switches between physical and magical damage.";
	}
	
	private static SPMChangeBlade singleton = null;
	
	/// <summary>
	/// The first call builds the singleton; reg and id from later calls are ignored.
	/// </summary>
	public static SPMChangeBlade Create(SystemRegistry reg, int id)
	{
		if(singleton == null)
		{
			singleton = new SPMChangeBlade(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			// Physical becomes magical; any other type, not just magical, becomes physical.
			int newAtkType = chrActor.GetAtkType() == CharConstants.ATK_TYPE_PHYSICAL ? CharConstants.ATK_TYPE_MAGICAL : CharConstants.ATK_TYPE_PHYSICAL;
			chrActor.SetAtkType(newAtkType);
		}
		catch
		{
			if(GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception SPMChangeBlade");
		}
	}
}

/*
 * Area attack on foes whose attack type and effect are rolled separately for each target. Each
 * roll picks magical fire, physical blunt, bow arrow or holy fire. Power is Pow * 70 / 100; Pow 30
 * gives 21.
 */
using System;
using UnityEngine;

/**
 * Holy, Mag, Phy or Bow attack
 */
public class SPMArmageddon : SPM
{
	private SPMArmageddon(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		
		rangeType = 3;
		aoeType = 3;
		sp = 45;
		
		name = "Chaos Storm";
		description = "Random type damage (Mag, Phy, Bow, Holy) in a 3x3 square. (Pow).";
	}
	
	private static SPMArmageddon singleton = null;
	
	/// <summary>
	/// The first call builds the singleton; reg and id from later calls are ignored.
	/// </summary>
	public static SPMArmageddon Create(SystemRegistry reg, int id)
	{
		if(singleton == null)
		{
			singleton = new SPMArmageddon(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			// These defaults stay in effect if the random value matches none of the cases.
			int mode = CharConstants.ATK_TYPE_MAGICAL;
			int effId = EffectFactory.ATK_FIRE;
			
			Char chrDefender = mReg.charList.Get(target);
			
			// determine attack type randomly
			switch(Randomizer.getInt(1, 4))
			{
				case 1: mode = CharConstants.ATK_TYPE_MAGICAL;
				effId = EffectFactory.ATK_FIRE;
				break;
				
				case 2: mode = CharConstants.ATK_TYPE_PHYSICAL;
				effId = EffectFactory.ATK_BLUNT_WPN;
				break;
				
				case 3: mode = CharConstants.ATK_TYPE_BOW;
				effId = EffectFactory.ATK_ARROW;
				break;
				
				case 4: mode = CharConstants.ATK_TYPE_HOLY;
				effId = EffectFactory.ATK_FIRE_HOLY;
				break;
			}
			// Execute calls this once per occupied tile, so each target gets its own random type.
			mReg.ce.Attack(chrActor, chrDefender, chrActor.GetPow() * 70 / 100, mode, effId, flagPlaySound, false, true, true);
		}
		catch
		{
			if(GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception SPMArmageddon");
		}
	}
}

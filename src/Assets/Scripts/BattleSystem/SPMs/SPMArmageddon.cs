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
			int mode = 2;
			int effId = 105;
			
			Char chrDefender = mReg.charList.Get(target);
			
			// determine attack type randomly
			int temp = Randomizer.getInt(1, 4);
			switch(temp)
			{
				case 1: mode = 2;
				effId = 105;
				break;
				
				case 2: mode = 1;
				effId = 101;
				break;
				
				case 3: mode = 3;
				effId = 100;
				break;
				
				case 4: mode = 4;
				effId = 109;
				break;
			}
			mReg.ce.Attack(chrActor, chrDefender, chrActor.GetPow() * 70 / 100, mode, effId, flagPlaySound, false, true, true);
		}
		catch
		{
			if(GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception SPMArmageddon");
		}
	}
}

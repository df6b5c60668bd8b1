using UnityEngine;

public class SPMThunder : SPM{

	//SPMThunder singleton.
	private SPMThunder(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FOE; //No target, sacrificing.
		aiUsage = true;
		rangeType = 3;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 1;
		sp = 6;
		name = "Lightning bolt";
		description = "Heavy magical damage to one opponent. (Pow).";			
	}
	private static SPMThunder singleton = null;
	public static SPMThunder Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMThunder (reg, id);
		}
		return singleton;
	}

	//Logic for SPM Command follows

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){
		try{		
			Char chrTarget = mReg.charList.Get(target);			
			// Deals 110% of Pow as magical, e.g. Pow 20 gives 22. Any exception is only logged
			// when logging is on.
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetPow() * 11/10, 
				CharConstants.ATK_TYPE_MAGICAL,EffectFactory.ATK_THUNDER, flagPlaySound, false, true, true); //SPM, treat generally as extra action.			
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception SPMThunder");
			}
		}		
	}
}

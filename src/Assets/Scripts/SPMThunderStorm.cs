using UnityEngine;

public class SPMThunderStorm : SPM{			
	
	//SPMThunderStorm singleton.
	private SPMThunderStorm(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FOE; //No target, sacrificing.
		aiUsage = true;
		rangeType = 3;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 2;    
		sp = 18;
		name = "Thunderstorm";
		description = "Medium magical damage to multiple opponents. (Pow).";			
	}
	private static SPMThunderStorm singleton = null;
	public static SPMThunderStorm Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMThunderStorm (reg, id);
		}
		return singleton;
	}
	
	//Logic for SPM Command follows	
	
	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){
		try{
			Char chrTarget = mReg.charList.Get(target);			
			// Deals 80% of Pow to each target, e.g. Pow 20 gives 16. Any exception is only logged
			// when logging is on.
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetPow() * 8/10, 
				CharConstants.ATK_TYPE_MAGICAL, EffectFactory.ATK_THUNDER, flagPlaySound, false, true, true); //SPM
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception SPMThunderStorm");
			}
		}		
	}	
}

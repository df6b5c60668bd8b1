using UnityEngine;

public class SPMReachOut : SPM{

	//SPMReachOut singleton.
	private SPMReachOut(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FOE; //Sacrificing.
		aiUsage = true;
		rangeType = 5;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 1;
		sp = 3;
		name = "Reach out";
		description = "A long distance spear attack with 70% damage. (Atk).";			
	}
	private static SPMReachOut singleton = null;
	public static SPMReachOut Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMReachOut (reg, id);
		}
		return singleton;
	}

	//Logic for SPM Command follows

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){
		try{		
			Char chrTarget = mReg.charList.Get(target);			
			// Deals 70% of attack with integer division, e.g. Atk 23 gives 1610/100 = 16. Any
			// exception is swallowed and only logged when logging is on.
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk() * 70/100, chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, false, true, true);			
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception SPMReachOut");
			}
		}		
	}
}

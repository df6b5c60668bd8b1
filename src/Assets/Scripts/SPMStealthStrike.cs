/*
 * Weapon-range move that attacks at 85% of the actor's Atk and then rolls against 85. A passing
 * roll plays the stealth effect through plain AddEffect and marks the actor hidden; otherwise
 * effect 0 is queued at the actor. The attack sits outside the try block, so its exceptions reach
 * the caller. Only failures in the stealth step are caught, and they are logged only when logging
 * is on.
 */
using UnityEngine;

public class SPMStealthStrike : SPM{			
	
	//SPMStealthStrike singleton.
	private SPMStealthStrike(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FOE; //End player only.
		aiUsage = true;
		rangeType = 1;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 1;    
		sp = 12;
		name = "Stealth Strike";
		description = "The unit strikes with 85% damage and disappears into shadows afterwards (85% chance).";			
	}
	private static SPMStealthStrike singleton = null;
	public static SPMStealthStrike Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMStealthStrike (reg, id);
		}
		return singleton;
	}
		
	//Logic for SPM Command follows	
	
	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){
		Char chrTarget = mReg.charList.Get(target);
		mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk() * 85/100, chrActor.GetAtkType(), 
			EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, false, true, true);	//Add SPM.
		try{
			int rnd = Randomizer.getInt(1, 100);		
			if(rnd <= 85){
				mReg.cmdQueue.AddEffect(EffectFactory.SPM_STEALTH, flagPlaySound, chrActor.GetX(), chrActor.GetY());
				mReg.cmdQueue.SetHidden(chrActor, true);
			} else {
				mReg.cmdQueue.AddEffect(0 /*no animation*/, flagPlaySound, chrActor.GetX(), chrActor.GetY());
			}												
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception SPMStealthStrike");
			}
		}		
	}			
}

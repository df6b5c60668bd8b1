/*
 * Bow-range move that attacks at 85% of the actor's Atk. A roll against 75 then either plays the
 * stealth effect at low priority and marks the actor hidden, or queues effect 0, which the inline
 * comment marks as having no animation. The attack sits outside the try block, so its exceptions
 * reach the caller. Failures in the stealth step are caught and only logged when logging is on.
 */
using UnityEngine;

public class SPMStealthShot : SPM{			
	
	//SPMStealthShot singleton.
	private SPMStealthShot(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FOE; //End player only.
		aiUsage = true;
		rangeType = 4;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 1;    
		sp = 15;
		name = "Stealth Shot";
		description = "The unit shoots with 85% damage and disappears into shadows afterwards (75% chance).";			
	}
	private static SPMStealthShot singleton = null;
	public static SPMStealthShot Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMStealthShot (reg, id);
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
			// The roll is compared against 75, so raising this number raises the hide chance.
			if(rnd <= 75){
				mReg.cmdQueue.AddEffectLowPrio(EffectFactory.SPM_STEALTH, flagPlaySound, chrActor.GetX(), chrActor.GetY());
				mReg.cmdQueue.SetHidden(chrActor, true);
			} else {
				mReg.cmdQueue.AddEffect(0 /*no animation*/, flagPlaySound, chrActor.GetX(), chrActor.GetY());
			}												
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception SPMStealthShot");
			}
		}		
	}			
}

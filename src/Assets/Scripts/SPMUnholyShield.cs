/*
 * Friendly-targeted move that raises the target's physical, bow and magical defense by up to 20
 * each for one turn. Each value is capped so that defense does not pass 75. It adds three buffs
 * under the actor's faction, plays the shield effect and shows a "Def%" effect.
 */
using UnityEngine;
public class SPMUnholyShield : SPM{			
	
	//SPMUnholyShield singleton.
	private SPMUnholyShield(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FRIEND; //Any target.
		aiUsage = true;
		rangeType = 3;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 1;    		
		sp = 30;
		name = "Unholy Shield";
		description = "Increases the target's defense values by 20% for 1 turn. (Max Def. 75%)";			
	}
	private static SPMUnholyShield singleton = null;
	public static SPMUnholyShield Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMUnholyShield (reg, id);
		}
		return singleton;
	}
	
	//Logic for SPM Command follows	
	
	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){		
        try{
			Char chrTarget = mReg.charList.Get(target);
			// E.g. DefPhy 60 gives min(20, 15) = 15, while DefPhy 80 gives min(20, max(0, -5)) =
			// 0.
			int defBuffValue = Mathf.Min(20, Mathf.Max(0, 75 - chrTarget.GetDefPhy()));
			int bowDefBuffValue = Mathf.Min(20, Mathf.Max(0, 75 - chrTarget.GetDefBow()));
			int magDefBuffValue = Mathf.Min(20, Mathf.Max(0, 75 - chrTarget.GetDefMag()));
			
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.DPHY, defBuffValue, BuffConstants.TURN));
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.DBOW, bowDefBuffValue, BuffConstants.TURN));            			
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.DMAG, magDefBuffValue, BuffConstants.TURN));            
			
			mReg.cmdQueue.AddEffect(EffectFactory.SPM_SHIELD, flagPlaySound, chrTarget.GetX(), chrTarget.GetY());
			// The displayed number is the larger of the physical and bow buffs only; the magical
			// buff is applied but does not feed into it.
			mReg.cmdQueue.AddEffect(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(),
				"Def%", Mathf.Max(defBuffValue, bowDefBuffValue), false);
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception SPMUnholyShield");
			}
		}		
	}	
}

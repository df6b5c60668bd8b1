/*
 * Friendly-targeted move that raises the target's physical and bow defense for one turn by half
 * the actor's Pow. Each value is capped so that defense does not go past 75. It adds the two buffs
 * under the actor's faction, plays the shield effect, and shows the larger of the two values as a
 * "Def%" effect.
 */
using UnityEngine;
public class SPMShield : SPM{			
	
	//SPMShield singleton.
	private SPMShield(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FRIEND; //Allies.
		aiUsage = true;
		rangeType = 1;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 1;    		
		sp = 4;
		name = "Shield";
		description = "Increases the target's physical and bow defense for 1 turn. (Pow).";			
	}
	private static SPMShield singleton = null;
	public static SPMShield Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMShield (reg, id);
		}
		return singleton;
	}
	
	//Logic for SPM Command follows	
	
	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){		
        try{
			Char chrTarget = mReg.charList.Get(target);
			// The headroom to 75 is floored at zero, so a target already at or above 75 gets a
			// buff of 0; e.g. Pow 30 and DefPhy 70 give min(15, 5) = 5.
			int defBuffValue = Mathf.Min(chrActor.GetPow()/2, Mathf.Max(0, 75 - chrTarget.GetDefPhy()));
			int bowDefBuffValue = Mathf.Min(chrActor.GetPow()/2, Mathf.Max(0, 75 - chrTarget.GetDefBow()));
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.DPHY, defBuffValue, BuffConstants.TURN));
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.DBOW, bowDefBuffValue, BuffConstants.TURN));            			
			mReg.cmdQueue.AddEffect(EffectFactory.SPM_SHIELD, flagPlaySound, chrTarget.GetX(), chrTarget.GetY());
			mReg.cmdQueue.AddEffect(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(),
				"Def%", Mathf.Max(defBuffValue,bowDefBuffValue), false);
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception SPMShield");
			}
		}		
	}	
}

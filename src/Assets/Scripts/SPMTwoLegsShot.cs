/*
 * Bow-range move that attacks at full Atk and then cuts the target's movement range for one turn.
 * The cut is shown as a strong "Mov" effect at the target. The debuff carries the actor's faction
 * and is added only after the attack call returns.
 */
using UnityEngine;

public class SPMTwoLegsShot : SPM{			
	
	//SPMTwoLegsShot singleton.
	private SPMTwoLegsShot(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FOE; //Bow only.
		aiUsage = true;
		rangeType = 4;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 1;    
		sp = 10;
		name = "Knee Breaker";
		description = "Decreases an opponent's movement range drastically for 1 turn and inflicts normal damage. (Atk).";			
	}
	private static SPMTwoLegsShot singleton = null;
	public static SPMTwoLegsShot Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMTwoLegsShot (reg, id);
		}
		return singleton;
	}

	//Logic for SPM Command follows	

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){
		try{
			Char chrTarget = mReg.charList.Get(target);
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk(), 
				chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true); //SPM.		// No counter.
			// Takes half the movement range by integer division but at least 2; e.g. range 7 gives
			// 350/100 = 3, range 5 gives 2, and range 1 gives max(2, 0) = 2.
			int buffAmount = -Mathf.Max(2, chrTarget.GetMovRange() * 50/100);				
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.MOV_RG, buffAmount, BuffConstants.TURN));
			mReg.cmdQueue.AddEffect(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(),
				"Mov", buffAmount, true/*flag Strong*/);					
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception TwoLegShot");
			}
		}			
	}	
}

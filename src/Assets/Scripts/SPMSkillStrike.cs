using UnityEngine;

public class SPMSkillStrike : SPM{

	//SPMSkillStrike singleton.
	private SPMSkillStrike(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FOE; //Sacrificing.
		aiUsage = true;
		rangeType = 1;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 1;
		sp = 7;
		name = "Skill Strike";
		description = "Decreases an opponent's SP while dealing normal attack damage. (Pow, Atk).";			
	}
	private static SPMSkillStrike singleton = null;
	public static SPMSkillStrike Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMSkillStrike (reg, id);
		}
		return singleton;
	}

	//Logic for SPM Command follows

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){
		try{		
			Char chrTarget = mReg.charList.Get(target);	
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk(),
							chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor),
							flagPlaySound, true, true, true); //Add flag SPM. No Transcend.
			// Removes 1 to Pow SP at random; negative so the popup shows a drop.
			int spReduction = - Randomizer.getInt(1, chrActor.GetPow());
			// SP is floored at 0 and set directly, while the popup still shows the full roll. E.g.
			// SP 3, roll 7: SP becomes 0, popup shows -7.
			chrTarget.SetSP(Mathf.Max(0, chrTarget.GetSP() + spReduction));
			mReg.cmdQueue.AddEffectLowPrio(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(),
				"SP", spReduction, true/*flag Strong*/);			
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception SPMSkillStrike");
			}
		}		
	}
}

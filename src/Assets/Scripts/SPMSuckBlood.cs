using UnityEngine;

public class SPMSuckBlood : SPM{

	//SPMSuckBlood singleton.
	private SPMSuckBlood(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FOE; //No target but ally, sacrificing.
		aiUsage = true;
		rangeType = 1;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 1;
		sp = 4;
		name = "Suck blood";
		description = "Magic based damage absorbing hitpoints from an opponent. (Pow).";			
	}
	private static SPMSuckBlood singleton = null;
	public static SPMSuckBlood Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMSuckBlood (reg, id);
		}
		return singleton;
	}

	//Logic for SPM Command follows

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){
		try{		
			Char chrTarget = mReg.charList.Get(target);		
			
			//For blood absorbation the target receives damage with effectAttributeConstants Magical.
			Damage dmg = mReg.ce.CalculateEffectiveDamage(chrActor, chrTarget, chrActor.GetPow(), CharConstants.ATK_TYPE_MAGICAL, true);	//Magical, absorb.
			// Heal is two thirds of the damage, at most the target's current HP, then capped at 3
			// x max HP for the caster. E.g. damage 30, target HP 15: min(20, 15) = 15.
			int addHP = Mathf.Min(((2*dmg.amount)/3), chrTarget.GetHP());							
			addHP = Mathf.Max(0,Mathf.Min(addHP, chrActor.GetHPMax() * 3 - chrActor.GetHP()));
			// Aggro is 3/5 of the final heal, e.g. a heal of 15 gives 9.
			chrActor.IncAgg((addHP * 3)/5);
			// Deals the same precalculated amount that the heal was based on.
			mReg.ce.AttackWithPrecalculatedDmg(chrActor, chrTarget, dmg.amount,
				dmg.flagCritical, EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, false, true);	//Calculates effect animation, flag spm
			mReg.cmdQueue.AddEffectLowPrio(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrActor.GetX(), chrActor.GetY(),
				"HP", addHP, true/*flag Strong*/);
			mReg.cmdQueue.DoHPChangeLowestPrio(chrActor, addHP);
			
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception SPMSuckBlood");
			}
		}		
	}
}

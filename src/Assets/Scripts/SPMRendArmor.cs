/*
 * Special move that plays the attack frame sequence, hits the target for 120% of the actor's Atk
 * and raises the actor's aggro by half its Atk. It then lowers the target's physical, magical and
 * bow defense by one Pow-based amount for one turn. All three buffs carry the actor's faction, and
 * a single strong "Def" effect reports the shared value. An exception stops the remaining steps
 * and is only logged when logging is on.
 */
using UnityEngine;

public class SPMRendArmor : SPM{

	//SPMRendArmor singleton.
	private SPMRendArmor(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FOE; //Sacrificing.
		aiUsage = true;
		rangeType = 1;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 1;
		sp = 7;
		name = "Rend Armor";
		description = "A heavy attack that decreases all of the opponent's defense values for 1 turn. (Atk, Pow).";			
	}
	private static SPMRendArmor singleton = null;
	public static SPMRendArmor Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMRendArmor (reg, id);
		}
		return singleton;
	}

	//Logic for SPM Command follows

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){
		try{		
			Char chrTarget = mReg.charList.Get(target);	
			mReg.cmdQueue.StartFrameSequenceAttack(chrActor, target);
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk() * 12/10, chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);						
			chrActor.IncAgg(chrActor.GetAtk()/2);			
			// This is a negative value, 90% of Pow rounded toward zero before negating; e.g. Pow
			// 15 gives 135/10 = 13, so the buff is -13.
			int buffValue = -(chrActor.GetPow() * 9/10);						
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.DPHY, buffValue, BuffConstants.TURN));
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.DMAG, buffValue, BuffConstants.TURN));
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.DBOW, buffValue, BuffConstants.TURN));						
			
			mReg.cmdQueue.AddEffectLowPrio(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(),	"Def", buffValue, true/*flag Strong*/);
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception SPMRendArmor");
			}
		}		
	}
}

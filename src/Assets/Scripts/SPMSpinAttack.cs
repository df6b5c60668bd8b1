/*
 * Area move that hits each of the four orthogonal neighbours of the given position for 85% of the
 * actor's Atk, without a counter. Execute replaces the base flow: it grants action experience once
 * and runs ExecuteSPM for every neighbour that holds a character. For each hit on a unit not at
 * war with the actor it takes that experience back. Only then does it spend the SP cost of the
 * actor's used move and clear it from the command queue.
 */
using UnityEngine;
using System.Collections;

public class SPMSpinAttack : SPM{

	//SPMSpinAttack singleton.
	private SPMSpinAttack(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FOE; //No target, attack vertical and horizontal adjacent fields in melee.
		aiUsage = true;
		rangeType = 0;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 2;    //aoe type manhattan dist 1		
		sp = 9;
		name = "Spin Attack";
		description = "A sweeping blow to all adjacent fields. Cannot be countered. (Atk).";			
	}
	private static SPMSpinAttack singleton = null;
	public static SPMSpinAttack Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMSpinAttack (reg, id);
		}
		return singleton;
	}

	//Logic for SPM Command follows

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){
		try{		
			// A cell equal to the actor's own position is skipped, so the actor never attacks
			// itself.
			if(chrActor.GetXY().Equals(target)){
				return;
			}
			if(mReg.ce.CanAttack(chrActor, target)){
				mReg.ce.Attack(chrActor, mReg.charList.Get(target),
					chrActor.GetAtk() * 85/100, chrActor.GetAtkType(),EffectFactory.GetWpnRelatedEffectId(chrActor),
					flagPlaySound, false, true, true);//Add SPM. treat as extra action.	
			}
			
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception SPMSpinAttack");
			}
		}		
	}
	public override void Execute(Char chrActor, Coord posTarget){		
		CoordList coords = new CoordList();
		coords.Add(new Coord(posTarget.GetX(), posTarget.GetY()-1));
		coords.Add(new Coord(posTarget.GetX() + 1, posTarget.GetY()));
		coords.Add(new Coord(posTarget.GetX(), posTarget.GetY() + 1));
		coords.Add(new Coord(posTarget.GetX() - 1, posTarget.GetY()));		
		IEnumerator iter = coords.GetEnumerator();
		chrActor.SetExp(chrActor.GetExp() + mReg.ce.GetExpForAction(chrActor));		
		while(iter.MoveNext()){
			Coord current = (Coord)iter.Current;
			Char chrTarget = mReg.charList.Get(current);
			if(chrTarget != null){
				ExecuteSPM(chrActor, current, true);
				// Each non-hostile unit hit subtracts one experience grant, so hitting two
				// friendly neighbours leaves the actor one grant below where it started.
				if(!Faction.IsWarBetween(chrActor.GetFaction(), chrTarget.GetFaction()) && GetTargetType() == TARGET_TYPE_FOE){ //FriendlyFire
					chrActor.SetExp(chrActor.GetExp() - mReg.ce.GetExpForAction(chrActor));					
				}
			}
		}		
		// The cost is read through GetSPMUsed, so this has to run before ResetSPMUsed clears it.
		chrActor.SetSP(chrActor.GetSP() - chrActor.GetSPMUsed().GetSP());
		mReg.cmdQueue.ResetSPMUsed(chrActor);
	}
}

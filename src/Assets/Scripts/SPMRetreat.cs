/*
 * Self-targeted move that takes the acting unit out of battle at no SP cost and is not offered to
 * the AI. It first plays a teleport effect at the actor. A regular character then gets an HP
 * change equal to minus its current HP. A pool character instead has the unit at the target cell
 * deactivated, in the ally pool or the enemy pool according to that unit's side.
 */
using UnityEngine;

public class SPMRetreat : SPM{

	//SPMRetreat singleton.
	private SPMRetreat(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FRIEND; //Self targetting.
		aiUsage = false;
		rangeType = 0;		//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
							//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 1;
		sp = 0;
		name = "Retreat";
		description = "The unit retreats instantly from battle. Let others do the dirty work.";			
	}
	private static SPMRetreat singleton = null;
	public static SPMRetreat Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMRetreat (reg, id);
		}
		return singleton;
	}

	//Logic for SPM Command follows

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){
		try{		
			Char chrTarget = mReg.charList.Get(target);	
			
			// Actors holding a spear get the attack frame sequence before the teleport effect.
			if(Item.CATALOG_ID_SPEARS == chrActor.GetWpnCatalogId()){
				mReg.cmdQueue.StartFrameSequenceAttack(chrActor, target);
			}
			mReg.cmdQueue.AddEffect(EffectFactory.SPM_TELEPORT, flagPlaySound, chrActor.GetX(), chrActor.GetY());
			
			if(!chrActor.IsPoolCharacter()){
				mReg.cmdQueue.DoHPChangeLowestPrio(chrActor, -chrActor.GetHP());
			}else{
				if(chrActor.IsPoolCharacter() && (chrTarget != null)){
					if(chrTarget.IsAlly()){
						mReg.allyPool.Deactivate(chrTarget);
					}else{
						mReg.enemyPool.Deactivate(chrTarget);
					}
				}
			}			
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception SPMRetreat");
			}
		}		
	}
}

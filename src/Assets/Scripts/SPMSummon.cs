/*
 * Places a new minion of the actor's faction on the targeted empty cell after a teleport effect
 * there. The class defaults to CLASS_ZOMBIE, becomes CLASS_WOLF for animal-race actors, and
 * becomes CLASS_GRIFFIN when the actor holds a spear; the spear check wins because it runs last.
 * The minion's level is the scenario spawn level, at least 1 and capped at the actor's level.
 * Summoners that are not allies also lower the remaining spawn count.
 */
using UnityEngine;

public class SPMSummon : SPM{

	//SPMSummon singleton.
	private SPMSummon(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_UNOCCUPIED_FIELD; //Neutral targetting.
		aiUsage = true;
		rangeType = 3;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 1;
		sp = 10;
		name = "Summon";
		description = "Summons a minion to fight at your side (minion level depends on scenario and unit level).";			
	}
	private static SPMSummon singleton = null;
	public static SPMSummon Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMSummon (reg, id);
		}
		return singleton;
	}

	//Logic for SPM Command follows

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){
		try{					
			if(Item.CATALOG_ID_SPEARS == chrActor.GetWpnCatalogId()){
				mReg.cmdQueue.StartFrameSequenceAttack(chrActor, target);
			}
			mReg.cmdQueue.AddEffect(EffectFactory.SPM_TELEPORT, flagPlaySound, target.GetX(), target.GetY(), null, null, null, true);
			byte catalogId = GameConfiguration.CLASS_ZOMBIE; //Default bat minion.
			if (CharConstants.RACE_ANIMAL == chrActor.GetRace()){
				catalogId = GameConfiguration.CLASS_WOLF;				
			}
			if (Item.CATALOG_ID_SPEARS == chrActor.GetWpnCatalogId()){
				catalogId = GameConfiguration.CLASS_GRIFFIN;				
			}			
			// E.g. spawn level 0 with actor level 5 gives max(1,0) = 1, then min(1,5) = 1; spawn
			// level 8 with actor level 5 gives 5.
			int spawnlvl = Mathf.Max(1, mReg.sm.GetSpawnLvl());				
			spawnlvl = Mathf.Min(spawnlvl, chrActor.GetLvl());						
			mReg.cmdQueue.AddCharToBattlefield(catalogId, spawnlvl, chrActor.GetFaction(),target.GetX(), target.GetY(), false, true);
			chrActor.IncAgg(chrActor.GetPow()/3);			
			if(!chrActor.IsAlly()){
				mReg.ee.DecreaseNoOfRemainingSpawns();
			}
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception SPMSummon");
			}
		}		
	}
}

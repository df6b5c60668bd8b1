/*
 * Friendly-targeted move that kills the chosen unit with a fixed 999-damage blood-bolt attack and
 * heals the caster by half of that unit's HP. The heal is shown as a strong HP effect and applied
 * at lowest priority.
 */
using UnityEngine;

public class SPMSacrifice : SPM{

	//SPMSacrifice singleton.
	private SPMSacrifice(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FRIEND; //Sacrificing.
		aiUsage = false;
		rangeType = 3;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 1;
		sp = 21;
		name = "Sacrifice";
		description = "Sacrifices an ally to add half of its hitpoints to the caster. (Limit: 3 x HP Max).";			
	}
	private static SPMSacrifice singleton = null;
	public static SPMSacrifice Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMSacrifice (reg, id);
		}
		return singleton;
	}

	//Logic for SPM Command follows

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){
		try{		
			Char chrTarget = mReg.charList.Get(target);	
			// The heal is computed from the target's HP before the attack call is made.
			int addHP = chrTarget.GetHP()/2;
			// Caps the caster at three times HPMax and never goes negative; e.g. target HP 50 and
			// a caster at 100 HP with HPMax 40 give min(25, 120-100) = 20.
			addHP = Mathf.Max(0,Mathf.Min(addHP, chrActor.GetHPMax() * 3 - chrActor.GetHP()));
			mReg.ce.Attack(chrActor, chrTarget, 999, Item.CATALOG_ID_NONE, EffectFactory.ATK_BLOOD_BOLT, flagPlaySound, false, false, true);
			mReg.cmdQueue.AddEffectLowestPrio(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrActor.GetX(), chrActor.GetY(),	"HP",addHP, true/*flag Strong*/);
			mReg.cmdQueue.DoHPChangeLowestPrio(chrActor, addHP);
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception SPMSacrifice");
			}
		}		
	}
}

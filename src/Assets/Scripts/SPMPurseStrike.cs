/*
 * Special move that makes a weapon attack at 80% of the actor's Atk and then shifts the party gold
 * held by Char by a random amount, shown as a floating number over the target. Gold only changes
 * when the two factions are at war: hitting an ally subtracts gold, hitting any other unit adds
 * it. An exception from any step, including the attack, skips the rest and is only logged when
 * logging is on.
 */
using UnityEngine;

public class SPMPurseStrike : SPM{

	//SPMPurseStrike singleton.
	private SPMPurseStrike(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FOE; //Sacrificing.
		aiUsage = true;
		rangeType = 1;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 1;
		sp = 8;
		name = "Purse Strike";
		description = "Nicks some gold while attacking with decreased damage. (Pow, Atk).";			
	}
	private static SPMPurseStrike singleton = null;
	/// <summary>
	/// Returns the one shared instance; reg and id are used only on the first call and ignored
	/// afterwards.
	/// </summary>
	public static SPMPurseStrike Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMPurseStrike (reg, id);
		}
		return singleton;
	}

	//Logic for SPM Command follows

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){
		try{		
			Char chrTarget = mReg.charList.Get(target);	
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk() * 8/10, chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, false, false, true);						
			int goldToNick = 0;
			string effStr = string.Empty;
			// The bounds grow with level and Pow; e.g. level 9 and Pow 10 give 9/3+1 = 4 and
			// 9/3+10/2 = 8.
			goldToNick = Randomizer.getInt(chrActor.GetLvl()/3 + 1, chrActor.GetLvl()/3 + chrActor.GetPow()/2);			
			if(Faction.IsWarBetween(chrActor.GetFaction(), chrTarget.GetFaction()) ){
				if(chrTarget.IsAlly()){			
					// Clamping to the current gold before the sign is flipped keeps the total from
					// going below zero.
					goldToNick = Mathf.Min(goldToNick, Char.GetGold());
					goldToNick = -goldToNick;
				}
			} else {			
				goldToNick = 0;
			}			
			Char.SetGold(Char.GetGold() + goldToNick);			
			effStr = goldToNick + " Gold";			
			mReg.cmdQueue.AddEffectLowerPrio(5, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), effStr);		
		}catch{
			if(GameConfiguration.IS_LOG_ON){
				Debug.Log("Exception SPMPurseStrike");
			}
		}		
	}
}

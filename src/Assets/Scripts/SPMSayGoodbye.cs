public class SPMSayGoodbye : SPM{
	
	//SPMSayGoodbye singleton.
	private SPMSayGoodbye(SystemRegistry reg, int id) : base(reg){
		this.id  = id;	
		targetType = TARGET_TYPE_FOE; //No target, sacrificing.
		aiUsage = true;
		rangeType = 0;	//0: no range, 1: weapon range, 2: passive precision +1, 3: passive wisdom +2, 4: bow+passive, 5*: weapon+passive,
						//6: weapon+passive+1, 7: weapon+passive+2, 8: 1+passive, 9: 2+passive, 10: 3+passive.
		aoeType = 2;    //aoe type manhattan dist 1		
		sp = 2;
		name = "Say Goodbye";
		description = "Sacrifices the unit with a explosion that affects nearby units (HP Max).";			
	}
	private static SPMSayGoodbye singleton = null;
	public static SPMSayGoodbye Create(SystemRegistry reg, int id){
		if(singleton == null){
			singleton = new SPMSayGoodbye (reg, id);
		}
		return singleton;
	}

	//Logic for SPM Command follows

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound){
		Char chrTarget = mReg.charList.Get(target);	
		// Raw damage is rolled from a quarter of max HP up to max HP as magical with no crit, then
		// reduced by defenses. E.g. HP max 40 rolls 10 to 40.
		Damage dmg = mReg.ce.CalculateEffectiveDamage(chrActor, chrTarget, 
			Randomizer.getInt(chrActor.GetHPMax()/4, chrActor.GetHPMax()),CharConstants.ATK_TYPE_MAGICAL, false);  //No crit.
		// On the caster's own cell the damage is replaced by its current HP.
		if(chrTarget == chrActor){
			dmg.amount = chrActor.GetHP(); //Self destruction no transcend.
		}
		mReg.ce.AttackWithPrecalculatedDmg(chrActor, chrTarget, dmg.amount,
				dmg.flagCritical, EffectFactory.ATK_EXPLODE, flagPlaySound, false, true);		//Skip counter, true means this is extra action.		
	}
}

/// <summary>
/// Integer ids naming the special moves. Active moves are numbered 1 to 70 with 57 unassigned, and
/// the passive abilities start at 100, so the two groups occupy separate ranges.
/// </summary>
public class SPMType{
		
	public const int ID_BEWITCH = 1;		
	public const int ID_SPIN_ATTACK = 2;		
	public const int ID_HEAL = 3;		
	public const int ID_HIDE = 4;		
	public const int ID_SHIELD = 5;		
	public const int ID_MASS_THUNDER = 6;		
	public const int ID_MASS_FIRE = 7;		
	public const int ID_UNHOLY_SMITE = 8;		
	public const int ID_POWER_STRIKE = 9;		
	public const int ID_VIOLENT_BLOW = 10;		
			
	public const int ID_HOLY_SMITE = 11;		
	public const int ID_REND_ARMOR = 12;		
	public const int ID_SKILL_STRIKE = 13;		
	public const int ID_PLATE_BREAK = 14;		 
	public const int ID_MAGIC_SHIELD = 15;		
	public const int ID_BULWARK = 16;		
	public const int ID_CHANGE_BLADE = 17;		
	public const int ID_MASS_SLOW = 18;		
	public const int ID_STEALTH_STRIKE = 19;		
	public const int ID_MAGIC_ARROW = 20;		
	
	public const int ID_MASS_HEAL = 21;		
	public const int ID_LEATHER_BREAK = 22;		
	public const int ID_SUMMON = 23;		
	public const int ID_THUNDER = 24;		
	public const int ID_FIRE = 25;		
	public const int ID_ASSASSINATE = 26;		
	public const int ID_CHANGE_SPEAR = 27;		
	public const int ID_MASS_WEAKEN = 28;		
	public const int ID_INTERVENTION = 29;		
	public const int ID_FIRST_AID = 30;		
			
	public const int ID_COMBINED_STRIKE = 31;		
	public const int ID_PURSE_STRIKE = 32;		
	public const int ID_RETREAT = 33;		
	public const int ID_CRITICAL_SHOT = 34;		
	public const int ID_SUCK_BLOOD = 35;		
	public const int ID_AIMED_SHOT = 36;		
	public const int ID_CRITICAL_STRIKE = 37;		
	public const int ID_LEG_SHOT = 38;		
	public const int ID_CHARGE = 39;		
	public const int ID_CHANGE_POSITIONS = 40;		
			
	public const int ID_REACH_OUT = 41;		
	public const int ID_MEDITATION = 42;		
	public const int ID_HOLD_POSITION = 43;		
	public const int ID_CRIPPLING_SHOT = 44;		
	public const int ID_PHYSICAL_SHOT = 45;		
	public const int ID_LEG_STRIKE = 46;		
	public const int ID_CURSE = 47;		
	public const int ID_SACRIFICE = 48;		
	public const int ID_DRAIN_LIFE = 49;		
	public const int ID_DEATH_STRIKE = 50;		

	public const int ID_BLOOD_BOLT = 51;		
	public const int ID_ARROW_HAIL = 52;		
	public const int ID_INFERNO = 53;		
	public const int ID_WHIRLWIND = 54;		
	public const int ID_TWO_LEGS_SHOT = 55;		
	public const int ID_FEAST_BLOOD = 56;		
	
	/// <summary>
	/// No constant takes 57, so the active ids are not contiguous between 56 and 58.
	/// </summary>
	public const int ID_LIVING_BOMB = 58;		
	public const int ID_PURSE_SHOT = 59;		
	public const int ID_CONFUSION_SHOT = 60;		

	public const int ID_SAY_GOODBYE = 61;		
	public const int ID_ALLY_CALL = 62;		
	public const int ID_CURE = 63;		
	public const int ID_HOLY_FIRE = 64;		
	
	public const int ID_STEALTH_SHOT = 65;
	
	public const int ID_ENCOURAGE = 66;
	public const int ID_BEAST_SHOT = 67;
	public const int ID_WAR_CRY = 68;
	public const int ID_ARMAGEDDON = 69;
	
	public const int ID_UNHOLY_SHIELD = 70;
	
	/// <summary>
	/// Passive abilities begin at 100, leaving 71 to 99 unused by this class.
	/// </summary>
	public const int ID_PASSIVE_PRECISION = 100;
	public const int ID_PASSIVE_WISDOM = 101;
	public const int ID_PASSIVE_MOBILITY = 102;
	public const int ID_PASSIVE_VITALITY = 103;
	public const int ID_PASSIVE_BRUTALITY = 104;
	public const int ID_PASSIVE_TOUGHNESS = 105;
	public const int ID_PASSIVE_WILLPOWER = 106;
}

using System;

public class Attributes : CharConstants
{
	public const int HP_MAX = 1;
	public const int SP_MAX = 2;
	public const int ATK = 3;
	public const int POW = 4;
	//DEF PHY: minimum value is always 0, max is 100 (after all buffs, at all time)
	public const int DPHY = 5;
	//DEF BOW: minimum value is always 0, max is 100 (after all buffs, at all time)
	public const int DBOW = 6;
	//DEF MAG: minimum value is always 0, max is 100 (after all buffs, at all time)
	public const int DMAG = 7;
	//CRIT Chance: minimum value is always 0, max is 100 (after all buffs, at all time)
	public const int CRIT = 8;
	public const int MOV_RG = 9;
	public const int AGGRO = 10;
	public const int HP_REGEN = 11;

	// HP is the variable HP amount in a char's possession.
	// HP max is the capacity-limited amount and is affected by buffs.
	// SP is the variable SP amount in a char's possession.
	// SP max is the capacity-limited amount and is affected by buffs.
	public int hp, hpMax, sp, spMax, atk, pow, defPhy, defMag, defBow, aggro, critChance, movRange, hpRegen;

	/// <summary>
	/// Not clamped to hpMax, and SetHPMax never adjusts hp. Virtual, so subclasses may add checks.
	/// </summary>
	public virtual void SetHP(int h) { hp=h; }
	public int GetHP() { return hp; }
	public int GetHPMax() { return hpMax; }
	/// <summary>
	/// Integer division truncates, e.g. hp 37 and hpMax 120 give 3700/120 = 30. An hpMax of 0
	/// throws DivideByZeroException.
	/// </summary>
	public int GetHPPercent() { return GetHP()*100/GetHPMax(); }
	public void SetHPMax(int amount) { hpMax=amount; }

	public void SetSP(int s) { sp=s; }
	public int GetSP() { return sp; }
	public void SetSPMax(int s) { spMax=s; }
	public int GetSPMax() { return spMax; }

	public int GetAtk() { return atk; }
	/// <summary>
	/// Clamped at 0 only; there is no upper bound.
	/// </summary>
	public void SetAtk(int amount) { 
		if (amount<0) amount=0;
		atk=amount;
	}

	public int GetPow() { return pow; }
	public void SetPow(int amount) {
		if (amount<0) amount=0;
		pow=amount;
	}

	public int GetDefPhy() { return defPhy; }
	/// <summary>
	/// Clamped to 0..100, e.g. 130 becomes 100 and -5 becomes 0. SetDefMag, SetDefBow and
	/// SetCritChance follow the same rule.
	/// </summary>
	public void SetDefPhy(int amount) { 
		if (amount<0) amount=0;
		if (amount>100)	defPhy=100;
		else defPhy=amount;
	}
	public void SetDefMag(int amount) { 
		if (amount<0) amount=0;
		if (amount>100)	defMag=100;
		else defMag=amount;
	}
	public int GetDefMag() { return defMag; }
	public void SetDefBow(int amount) { 
		if (amount<0) amount=0;
		if (amount>100)	defBow=100;
		else defBow=amount;
	}
	public int GetDefBow() { return defBow; }

	public void SetAgg(int amount) { aggro=amount; }
	/// <summary>
	/// Not clamped, so aggro can go below 0 here.
	/// </summary>
	public void IncAgg(int amount) { aggro+=amount; }
	public int GetAgg() { return aggro; }

	public int GetCritChance() { return critChance; }
	public void SetCritChance(int amount) { 
		if (amount<0) amount=0;
		if (amount>100)	critChance=100;
		else critChance=amount;
	}

	public int GetMovRange() { return movRange; }
	public void SetMovRange(int amount) { 
		if (amount<0) amount=0;
		movRange=amount;
	}

	/// <summary>
	/// AGGRO and HP_REGEN have no case, so they return String.Empty like any unknown id.
	/// </summary>
	public static string GetName(int attribId) { 
		switch (attribId) {
		case HP_MAX: // HP MAX
			return "Hit Points";
		case SP_MAX: // SP MAX
			return "Skill Points";
		case ATK:
			return "Wpn Attack";
		case POW:
			return "Skill Power";
		case DPHY:
			return "Physical Def.";
		case DMAG:
			return "Magical Def.";
		case DBOW:
			return "Bow Defense";
		case CRIT:
			return "Critical Chance";
		case MOV_RG:
			return "Move Range";
		default:
			return String.Empty;
		}
	}

	public int GetHPRegen() 
	{
		return hpRegen;
	}

	public void SetHPRegen(int amount) 
	{
		hpRegen = amount;
	}
}

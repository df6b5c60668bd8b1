//Attribute focus: the focussed attribute of a character gets a boost that grows with its level.
public class Focus
{
	public static int GetAttribBoost(int attrib, int lvl) {
		switch (attrib) {
		case Attributes.HP_MAX:
			return 4 + lvl;
		case Attributes.SP_MAX:
			return 2 + lvl / 2;
		case Attributes.ATK:
		case Attributes.POW:
			return 1 + lvl / 3;
		case Attributes.DPHY:
		case Attributes.DBOW:
		case Attributes.DMAG:
		case Attributes.CRIT:
			return 3 + lvl / 3;
		case Attributes.MOV_RG:
			return 1;
		default:
			return 0;
		}
	}

	public static void ApplyAttribChange(Char c, int attrib, int boost) {
		switch (attrib) {
		case Attributes.HP_MAX:
			c.SetHPMax(c.GetHPMax() + boost);
			break;
		case Attributes.SP_MAX:
			c.SetSPMax(c.GetSPMax() + boost);
			break;
		case Attributes.ATK:
			c.SetAtk(c.GetAtk() + boost);
			break;
		case Attributes.POW:
			c.SetPow(c.GetPow() + boost);
			break;
		case Attributes.DPHY:
			c.SetDefPhy(c.GetDefPhy() + boost);
			break;
		case Attributes.DBOW:
			c.SetDefBow(c.GetDefBow() + boost);
			break;
		case Attributes.DMAG:
			c.SetDefMag(c.GetDefMag() + boost);
			break;
		case Attributes.CRIT:
			c.SetCritChance(c.GetCritChance() + boost);
			break;
		case Attributes.MOV_RG:
			c.SetMovRange(c.GetMovRange() + boost);
			break;
		}
	}

	//moves the boost from the old focus onto the new one
	public static void ChangeFocusAttribTo(Char c, int attrib) {
		int lvl = c.GetLvl();
		ApplyAttribChange(c, c.GetFocussedAttrib(), -GetAttribBoost(c.GetFocussedAttrib(), lvl));
		c.SetFocussedAttrib((byte)attrib);
		ApplyAttribChange(c, attrib, GetAttribBoost(attrib, lvl));
	}

	//after a level up the boost grows to the one of the new level
	public static void LvlUpFocusUpdate(Char c) {
		int lvl = c.GetLvl();
		int delta = GetAttribBoost(c.GetFocussedAttrib(), lvl) - GetAttribBoost(c.GetFocussedAttrib(), lvl - 1);
		ApplyAttribChange(c, c.GetFocussedAttrib(), delta);
	}
}

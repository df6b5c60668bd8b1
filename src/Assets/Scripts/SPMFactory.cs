/*
 * Maps skill ids to skill objects and sums passive-skill attribute gains for a character. Create
 * hands each id to that skill class's own Create, which returns the class's shared instance.
 * GetPassiveSkillAttribDelta walks the character's SPMMini entries, calls GetSPM on each, and adds
 * the attributeGain of passive skills that pass a level filter.
 */
using UnityEngine;

public class SPMFactory
{
	/// <summary>
	/// Case order does not matter: each listed id appears once and names a different class. Because
	/// each class keeps one instance, the reg given on the first request for an id is the one that
	/// instance keeps.
	/// </summary>
	public static SPM Create(SystemRegistry reg, int id)
	{
		switch (id)
		{
		case 1:
			return SPMBewitch.Create(reg, id);
		case 2:
			return SPMSpinAttack.Create(reg, id);
		case 3:
			return SPMHeal.Create(reg, id);
		case 4:
			return SPMHide.Create(reg, id);
		case 5:
			return SPMShield.Create(reg, id);
		case 6:
			return SPMThunderStorm.Create(reg, id);
		case 7:
			return SPMMassFire.Create(reg, id);
		case 8:
			return SPMUnholySmite.Create(reg, id);
		case 9:
			return SPMPowerStrike.Create(reg, id);
		case 10:
			return SPMViolentBlow.Create(reg, id);
		case 26:
			return SPMAssassinate.Create(reg, id);
		case 11:
			return SPMHolySmite.Create(reg, id);
		case 12:
			return SPMRendArmor.Create(reg, id);
		case 13:
			return SPMSkillStrike.Create(reg, id);
		case 14:
			return SPMPlateBreak.Create(reg, id);
		case 15:
			return SPMMagicShield.Create(reg, id);
		case 16:
			return SPMBulwark.Create(reg, id);
		case 17:
			return SPMChangeBlade.Create(reg, id);
		case 18:
			return SPMMassSlow.Create(reg, id);
		case 19:
			return SPMStealthStrike.Create(reg, id);
		case 20:
			return SPMMagicArrow.Create(reg, id);
		case 27:
			return SPMChangeSpear.Create(reg, id);
		case 21:
			return SPMMassHeal.Create(reg, id);
		case 22:
			return SPMLeatherBreak.Create(reg, id);
		case 23:
			return SPMSummon.Create(reg, id);
		case 25:
			return SPMFire.Create(reg, id);
		case 24:
			return SPMThunder.Create(reg, id);
		case 28:
			return SPMMassWeaken.Create(reg, id);
		case 29:
			return SPMIntervention.Create(reg, id);
		case 30:
			return SPMFirstAid.Create(reg, id);
		case 31:
			return SPMCombinedStrike.Create(reg, id);
		case 32:
			return SPMPurseStrike.Create(reg, id);
		case 33:
			return SPMRetreat.Create(reg, id);
		case 34:
			return SPMCriticalShot.Create(reg, id);
		case 35:
			return SPMSuckBlood.Create(reg, id);
		case 36:
			return SPMAimedShot.Create(reg, id);
		case 37:
			return SPMCriticalStrike.Create(reg, id);
		case 38:
			return SPMLegShot.Create(reg, id);
		case 39:
			return SPMCharge.Create(reg, id);
		case 40:
			return SPMChangePositions.Create(reg, id);
		case 41:
			return SPMReachOut.Create(reg, id);
		case 42:
			return SPMMeditate.Create(reg, id);
		case 43:
			return SPMHoldPosition.Create(reg, id);
		case 44:
			return SPMCripplingShot.Create(reg, id);
		case 45:
			return SPMPhysicalShot.Create(reg, id);
		case 46:
			return SPMLegStrike.Create(reg, id);
		case 47:
			return SPMCurse.Create(reg, id);
		case 49:
			return SPMDrainLife.Create(reg, id);
		case 50:
			return SPMDeathStrike.Create(reg, id);
		case 48:
			return SPMSacrifice.Create(reg, id);
		case 51:
			return SPMBloodBolt.Create(reg, id);
		case 52:
			return SPMArrowHail.Create(reg, id);
		case 53:
			return SPMInferno.Create(reg, id);
		case 54:
			return SPMWhirlwind.Create(reg, id);
		case 55:
			return SPMTwoLegsShot.Create(reg, id);
		case 56:
			return SPMFeastBlood.Create(reg, id);
		case 58:
			return SPMLivingBomb.Create(reg, id);
		case 59:
			return SPMPurseShot.Create(reg, id);
		case 60:
			return SPMConfusionShot.Create(reg, id);
		case 61:
			return SPMSayGoodbye.Create(reg, id);
		case 62:
			return SPMAllyCall.Create(reg, id);
		case 63:
			return SPMCure.Create(reg, id);
		case 64:
			return SPMHolyFire.Create(reg, id);
		case 65:
			return SPMStealthShot.Create(reg, id);
		case 66:
			return SPMEncourage.Create(reg, id);
		case 67:
			return SPMBeastShot.Create(reg, id);
		case 68:
			return SPMWarCry.Create(reg, id);
		case 69:
			return SPMArmageddon.Create(reg, id);
		case 70:
			return SPMUnholyShield.Create(reg, id);
		case 100:
			return SPMPassivePrecision.Create(reg, id);
		case 101:
			return SPMPassiveWisdom.Create(reg, id);
		case 102:
			return SPMPassiveMobility.Create(reg, id);
		case 103:
			return SPMPassiveVitality.Create(reg, id);
		case 104:
			return SPMPassiveBrutality.Create(reg, id);
		case 105:
			return SPMPassiveToughness.Create(reg, id);
		case 106:
			return SPMPassiveWillpower.Create(reg, id);
		// Ids that are not listed (57, 71 to 99, anything below 1 or above 106) return null, so
		// callers must handle a null skill.
		default:
			return null;
		}
	}

	/// <summary>
	/// Returns a new Attributes object holding only the summed gains; an empty skill list adds
	/// nothing to it.
	/// </summary>
	public static Attributes GetPassiveSkillAttribDelta(Char chr, int lvl, bool flagConsiderOnlyHighestLvl)
	{
		Attributes attributes = new Attributes();
		// This is a non-generic enumerator with a cast for each element, so every list entry must
		// be an SPMMini.
		System.Collections.IEnumerator enumerator = chr.GetSPMMiniList().GetEnumerator();
		while (enumerator.MoveNext())
		{
			SPMMini sPMMini = (SPMMini)enumerator.Current;
			SPM sPM = sPMMini.GetSPM();
			// A passive skill is kept when flagConsiderOnlyHighestLvl is true and reqLvl equals
			// lvl, or when the flag is false and reqLvl is at most lvl. With passive skills at
			// reqLvl 5 and 10 and lvl 10, false sums both and true sums only the level-10 one.
			if (!sPM.IsPassiveSkill() || ((!flagConsiderOnlyHighestLvl || lvl != sPMMini.reqLvl) && (flagConsiderOnlyHighestLvl || lvl < sPMMini.reqLvl)))
			{
				continue;
			}
			// Each of the eleven attribute fields is added up separately, so a new field on
			// Attributes needs its own line here to be counted.
			attributes.SetHPMax(attributes.GetHPMax() + sPM.attributeGain.GetHPMax());
			attributes.SetHP(attributes.GetHP() + sPM.attributeGain.GetHP());
			attributes.SetSPMax(attributes.GetSPMax() + sPM.attributeGain.GetSPMax());
			attributes.SetSP(attributes.GetSP() + sPM.attributeGain.GetSP());
			attributes.SetAtk(attributes.GetAtk() + sPM.attributeGain.GetAtk());
			attributes.SetPow(attributes.GetPow() + sPM.attributeGain.GetPow());
			attributes.SetCritChance(attributes.GetCritChance() + sPM.attributeGain.GetCritChance());
			attributes.SetMovRange(attributes.GetMovRange() + sPM.attributeGain.GetMovRange());
			attributes.SetDefPhy(attributes.GetDefPhy() + sPM.attributeGain.GetDefPhy());
			attributes.SetDefBow(attributes.GetDefBow() + sPM.attributeGain.GetDefBow());
			attributes.SetDefMag(attributes.GetDefMag() + sPM.attributeGain.GetDefMag());
		}
		return attributes;
	}
}

/*
 * Resolves Purse Shot: a reduced-damage attack on the character at the target coordinate, followed
 * by a gold change on the static value behind Char.GetGold and Char.SetGold. Faction war and the
 * target's IsAlly result decide the sign. The change is then shown as a "Gold" label.
 */
using UnityEngine;

public class SPMPurseShot : SPM {
    private SPMPurseShot(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FOE;
        this.aiUsage = false;
        this.rangeType = 4;
        this.aoeType = 1;
        this.sp = 7;
        this.name = "Purse Shot";
        this.description = "Nicks some gold while attacking with decreased damage. (Pow, Atk).";
    }

    private static SPMPurseShot singleton = null;

    public static SPMPurseShot Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMPurseShot(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // Damage is 80% of Atk, truncated, so Atk 45 gives 36.
            SPM.mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk() * 8 / 10, chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, false, true, true);
            int amount = 0;
            string str = string.Empty;
            // A random amount between Lvl/3+1 and Lvl/3+Pow/2, so Lvl 9 and Pow 10 give 4 to 8.
            amount = Randomizer.getInt(chrActor.GetLvl() / 3 + 1, chrActor.GetLvl() / 3 + chrActor.GetPow() / 2);
            if (Faction.IsWarBetween(chrActor.GetFaction(), chrTarget.GetFaction())) {
                // A target for which IsAlly holds costs gold: the amount is capped at the gold
                // held and then negated, so the loss cannot exceed it. Other targets at war add
                // the full amount.
                if (chrTarget.IsAlly()) {
                    amount = Mathf.Min(amount, Char.GetGold());
                    amount = -amount;
                }
            }
            else
                amount = 0;
            Char.SetGold(Char.GetGold() + amount);
            str = amount + " Gold";
            SPM.mReg.cmdQueue.AddEffectLowerPrio(5, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), str, null, null, false);
        }
        catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMPurseShot");
        }
    }
}

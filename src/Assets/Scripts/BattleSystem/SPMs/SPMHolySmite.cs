/*
 * Resolves Holy Smite as one holy-type attack on the character found at the target coordinate. Its
 * damage comes from the actor's Atk and uses a larger multiplier against undead. Create hands out
 * a single shared instance, and ExecuteSPM does the work through the registry's combat engine.
 */
using UnityEngine;

public class SPMHolySmite : SPM {
    private SPMHolySmite(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FOE;
        this.aiUsage = true;
        this.rangeType = 1;
        this.aoeType = 1;
        this.sp = 28;
        this.name = "Holy Smite";
        this.description = "A powerful attack ignoring the opponent\'s defense. Inflicts vast damage on undead. (Pow).";
    }

    private static SPMHolySmite singleton = null;

    public static SPMHolySmite Create(SystemRegistry reg, int id) {
        // Only the first call builds the instance, so the reg and id passed then stay in force for
        // every later caller.
        if (singleton == null)
            singleton = new SPMHolySmite(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // Integer math truncates. Atk 50 gives 55 here and 90 on the undead branch (50*18/10).
            int dmg = chrActor.GetAtk() * 11 / 10;
            if (chrTarget.GetRace() == CharConstants.RACE_UNDEAD)
                dmg = chrActor.GetAtk() * 18 / 10;
            SPM.mReg.ce.Attack(chrActor, chrTarget, dmg, CharConstants.ATK_TYPE_HOLY, EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
        }
        catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMHolySmite");
        }
    }
}

/*
 * Resolves Power Strike as one attack on the character at the target coordinate, using the actor's
 * own attack type and weapon effect. Its damage combines Atk and Pow. Create returns one shared
 * instance.
 */
using UnityEngine;

public class SPMPowerStrike : SPM {
    private SPMPowerStrike(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FOE;
        this.aiUsage = true;
        this.rangeType = 1;
        this.aoeType = 1;
        this.sp = 10;
        this.name = "Power Strike";
        this.description = "A powerful attack to one adjacent opponent. (Atk, Pow).";


    }

    private static SPMPowerStrike singleton = null;

    public static SPMPowerStrike Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMPowerStrike(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // Damage is Atk plus two-thirds of Pow, truncated: Atk 40 and Pow 30 give 60.
            SPM.mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk() + chrActor.GetPow() * 2 / 3, chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
        }
        catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMPowerStrike");
        }
    }
}

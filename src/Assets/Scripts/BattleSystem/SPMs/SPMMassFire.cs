/*
 * Resolves Firestorm as a magical attack with the fire effect on the character at the target
 * coordinate, with damage from the actor's Pow. ExecuteSPM matches SPMInferno's; only the range
 * type, AoE type and sp value differ.
 */
using UnityEngine;

public class SPMMassFire : SPM {
    private SPMMassFire(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FOE;
        this.aiUsage = true;
        this.rangeType = 3;
        this.aoeType = 2;
        this.sp = 13;
        this.name = "Firestorm";
        this.description = "Medium magical damage to multiple opponents. (Pow).";
    }

    private static SPMMassFire singleton = null;

    public static SPMMassFire Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMMassFire(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // Pow 30 gives 21 base damage (30*70/100).
            SPM.mReg.ce.Attack(chrActor, chrTarget, chrActor.GetPow() * 70 / 100, CharConstants.ATK_TYPE_MAGICAL, EffectFactory.ATK_FIRE, flagPlaySound, false, true, true);
        }
        catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMMassFire");
        }
    }
}

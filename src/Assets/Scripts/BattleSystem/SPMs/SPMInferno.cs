/*
 * Resolves Inferno as a magical attack with the fire effect on the character at the target
 * coordinate, with damage taken from the actor's Pow. Create returns one shared instance.
 */
using UnityEngine;

public class SPMInferno : SPM {
    private SPMInferno(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FOE;
        this.aiUsage = true;
        this.rangeType = 3;
        this.aoeType = 3;
        this.sp = 45;
        this.name = "Inferno";
        this.description = "Magical damage in a 3x3 square. (Pow).";
    }

    private static SPMInferno singleton = null;

    public static SPMInferno Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMInferno(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // Base damage is 70% of Pow, truncated. Pow 40 gives 28 and Pow 5 gives 3.
            SPM.mReg.ce.Attack(chrActor, chrTarget, chrActor.GetPow() * 70 / 100, CharConstants.ATK_TYPE_MAGICAL, EffectFactory.ATK_FIRE, flagPlaySound, false, true, true);
        }
        catch {
            // Any exception thrown in the try block ends the skill here, and it is logged only
            // when IS_LOG_ON is set.
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMInferno");
        }
    }
}

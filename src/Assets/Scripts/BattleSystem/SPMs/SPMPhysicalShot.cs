/*
 * Resolves Physical Shot as a full-Atk attack on the character at the target coordinate, with the
 * attack type forced to physical. The effect id still follows the actor's weapon. Create returns
 * one shared instance.
 */
using UnityEngine;

public class SPMPhysicalShot : SPM {
    private SPMPhysicalShot(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FOE;
        this.aiUsage = true;
        this.rangeType = 4;
        this.aoeType = 1;
        this.sp = 23;
        this.name = "Physical Shot";
        this.description = "An arrow inflicting Phy damage instead of Bow damage. (Atk).";
    }

    private static SPMPhysicalShot singleton = null;

    public static SPMPhysicalShot Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMPhysicalShot(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // Base damage is Atk unscaled; only the attack type is changed.
            SPM.mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk(), CharConstants.ATK_TYPE_PHYSICAL, EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
        }
        catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMPhysicalShot");
        }
    }
}

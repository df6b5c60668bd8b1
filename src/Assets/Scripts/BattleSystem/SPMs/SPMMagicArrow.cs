/*
 * Resolves Magic Arrow as a full-Atk attack on the character at the target coordinate, with the
 * attack type forced to magical instead of the actor's own. The effect id still follows the
 * actor's weapon.
 */
using UnityEngine;

public class SPMMagicArrow : SPM {
    private SPMMagicArrow(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FOE;
        this.aiUsage = true;
        this.rangeType = 4;
        this.aoeType = 1;
        this.sp = 30;
        this.name = "Magic Arrow";
        this.description = "Inflicts magical damage instead of bow damage. (Atk).";
    }

    private static SPMMagicArrow singleton = null;

    public static SPMMagicArrow Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMMagicArrow(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // Base damage is Atk unscaled; only the attack type differs from the actor's normal
            // attack.
            SPM.mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk(), CharConstants.ATK_TYPE_MAGICAL, EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
        }
        catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMMagicArrow");
        }
    }
}

/*
 * Resolves Leather Break as an attack at the actor's full Atk on the character at the target
 * coordinate. The attack type switches to holy when that character's armor is from the leather
 * catalog. Create returns one shared instance.
 */
using UnityEngine;

public class SPMLeatherBreak : SPM {
    private SPMLeatherBreak(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FOE;
        this.aiUsage = true;
        this.rangeType = 1;
        this.aoeType = 1;
        this.sp = 9;
        this.name = "Leather Break";
        this.description = "A strike that negates the defense values of leather and suede armor. (Atk).";
    }

    private static SPMLeatherBreak singleton = null;

    public static SPMLeatherBreak Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMLeatherBreak(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // Defaults to the actor's own attack type, so against any other armor this is a plain
            // attack at full Atk.
            int atkType = chrActor.GetAtkType();
            if (chrTarget.GetArmorCatalogId() == Item.CATALOG_ID_LEATHERS)
                atkType = CharConstants.ATK_TYPE_HOLY;
            SPM.mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk(), atkType, EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
        }
        catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMLeatherBreak");
        }
    }
}

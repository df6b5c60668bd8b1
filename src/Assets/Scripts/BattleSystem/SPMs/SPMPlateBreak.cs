/*
 * Resolves Plate Break as an attack at the actor's full Atk on the character at the target
 * coordinate. The attack type switches to holy when that character's armor is from the plate
 * catalog. Create returns one shared instance.
 */
using UnityEngine;

public class SPMPlateBreak : SPM {
    private SPMPlateBreak(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FOE;
        this.aiUsage = true;
        this.rangeType = 1;
        this.aoeType = 1;
        this.sp = 15;
        this.name = "Plate Break";
        this.description = "A strike that negates the defense values of plate and chain armor. (Atk).";
    }

    private static SPMPlateBreak singleton = null;

    public static SPMPlateBreak Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMPlateBreak(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // Defaults to the actor's own attack type, so against other armor this is a plain
            // full-Atk attack.
            int atkType = chrActor.GetAtkType();
            if (chrTarget.GetArmorCatalogId() == Item.CATALOG_ID_PLATES)
                atkType = CharConstants.ATK_TYPE_HOLY;
            SPM.mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk(), atkType, EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
        }
        catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMPlateBreak");
        }
    }
}

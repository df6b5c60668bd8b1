/*
 * Resolves Magic Shield on the friendly character at the target coordinate. It gains a one-turn
 * DMAG buff sized by the actor's Pow and loses a tenth of its Agg. A shield effect and a "DMag%"
 * label are queued at its position.
 */
using UnityEngine;

public class SPMMagicShield : SPM {
    private SPMMagicShield(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FRIEND;
        this.aiUsage = false;
        this.rangeType = 1;
        this.aoeType = 1;
        this.sp = 6;
        this.name = "Magic Shield";
        this.description = "Increases magic defense for 1 turn. (Pow).";

    }

    private static SPMMagicShield singleton = null;

    public static SPMMagicShield Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMMagicShield(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // Buff size is Pow*7/12, truncated: Pow 24 gives 14 and Pow 12 gives 7. The label
            // below recomputes the same expression, so the two must change together.
            SPM.mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.DMAG, chrActor.GetPow() * 7 / 12, BuffConstants.TURN));
            // Truncated: Agg 50 becomes 45 and Agg 5 becomes 4.
            chrTarget.SetAgg(chrTarget.GetAgg() * 90 / 100);
            SPM.mReg.cmdQueue.AddEffect(EffectFactory.SPM_SHIELD, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), null, null, null, false);
            SPM.mReg.cmdQueue.AddEffect(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "DMag%", chrActor.GetPow() * 7 / 12, true, false);
        }
        catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMMagicShield");
        }
    }
}

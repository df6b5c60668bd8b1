/*
 * Leaves the friendly character at the target coordinate fully healed, hidden and finished for the
 * turn, with its Agg set to zero. Agg and hidden are set directly on the character. The visible
 * parts go through the command queue: heal and distract effects, a low-priority HP change and the
 * finished-turn flag.
 */
using UnityEngine;

public class SPMIntervention : SPM {
    private SPMIntervention(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FRIEND;
        this.aiUsage = true;
        this.rangeType = 3;
        this.aoeType = 1;
        this.sp = 40;
        this.name = "Intervention";
        this.description = "Fully heals target and makes it invisible for 1 turn. Ends the turn of the target automatically.";
    }

    private static SPMIntervention singleton = null;

    public static SPMIntervention Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMIntervention(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // Agg is cleared first, so it stays reset even if a later step throws.
            chrTarget.SetAgg(0);
            // Heals exactly the missing HP, so a target at 30 of 100 gets 70. A target above its
            // max gets 0 instead of a negative change.
            int healAmount = chrTarget.GetHPMax() - chrTarget.GetHP();
            if (chrTarget.GetHP() > chrTarget.GetHPMax())
                healAmount = 0;
            chrTarget.SetHidden(true);
            // Only actors whose weapon is from the staff catalog also start the attack frame
            // sequence.
            if (chrActor.GetWpnCatalogId() == Item.CATALOG_ID_STAFFS)
                SPM.mReg.cmdQueue.StartFrameSequenceAttack(chrActor, target);
            SPM.mReg.cmdQueue.AddEffect(EffectFactory.SPM_HEAL, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), null, null, null, false);
            SPM.mReg.cmdQueue.AddEffect(EffectFactory.SPM_DISTRACT, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), null, null, null, false);
            SPM.mReg.cmdQueue.DoHPChangeLowPrio(chrTarget, healAmount);
            SPM.mReg.cmdQueue.SetFinishedTurnChar(chrTarget, true);
        }
        catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMIntervention");
        }
    }
}

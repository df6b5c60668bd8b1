/*
 * Resolves Group Heal for the friendly character at the target coordinate. It computes a Pow-based
 * heal capped at the missing HP and credits the actor with Agg for half of it. It then queues the
 * heal effect, an "HP" label and the HP change itself on the command queue.
 */
using UnityEngine;

public class SPMMassHeal : SPM {
    private SPMMassHeal(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FRIEND;
        this.aiUsage = true;
        this.rangeType = 3;
        this.aoeType = 2;
        this.sp = 24;
        this.name = "Group Heal";
        this.description = "Restores a medium amount of hit points for multiple units. (Pow).";
    }

    private static SPMMassHeal singleton = null;

    public static SPMMassHeal Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMMassHeal(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // Pow 20 gives 55 (20*11/4).
            int healAmount = chrActor.GetPow() * 11 / 4;
            // Capped at the missing HP, so 55 against a target at 90 of 100 gives 10.
            int realHealAmount = Mathf.Min(healAmount, chrTarget.GetHPMax() - chrTarget.GetHP());
            if (chrTarget.GetHP() > chrTarget.GetHPMax())
                realHealAmount = 0;
            // Agg grows by half the HP actually restored, truncated, so a target at full health
            // adds none.
            chrActor.IncAgg(realHealAmount / 2);
            SPM.mReg.cmdQueue.AddEffect(EffectFactory.SPM_HEAL, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), null, null, null, true);
            SPM.mReg.cmdQueue.AddEffectLowPrio(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "HP", realHealAmount, true, true);
            SPM.mReg.cmdQueue.DoHPChangeLowPrio(chrTarget, realHealAmount);
        }
        catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMMassHeal");
        }
    }
}

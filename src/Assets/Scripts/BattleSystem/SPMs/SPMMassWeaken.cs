/*
 * Resolves Mass Weaken on the character at the target coordinate. It adds a one-turn Atk debuff
 * scaled by the target's Atk and the actor's Pow, and queues a weaken effect and an "Atk" label.
 */
using UnityEngine;

public class SPMMassWeaken : SPM {
    private SPMMassWeaken(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FOE;
        this.aiUsage = true;
        this.rangeType = 3;
        this.aoeType = 3;
        this.sp = 17;
        this.name = "Mass Weaken";
        this.description = "Reduces the attack strength of multiple opponents drastically for 1 turn.";
    }

    private static SPMMassWeaken singleton = null;

    public static SPMMassWeaken Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMMassWeaken(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // The unary minus applies to the Atk value first, then integer division truncates
            // toward zero. Atk 40 and Pow 30 give -1200/2/100 = -6, a cut of Pow/2 percent of the
            // target's Atk.
            int amount = -chrTarget.GetAtk() * chrActor.GetPow() / 2 / 100;
            SPM.mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.ATK, amount, BuffConstants.TURN));
            SPM.mReg.cmdQueue.AddEffect(EffectFactory.SPM_WEAKEN, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), null, null, null, true);
            SPM.mReg.cmdQueue.AddEffectLowPrio(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "Atk", amount, true, true);
        }
        catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMMassWeaken");
        }
    }
}

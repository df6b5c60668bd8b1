/*
 * Resolves Mass Slow on the character at the target coordinate. It deals no damage. Instead it
 * adds a one-turn movement-range debuff of random size to the buff list and queues a weaken effect
 * and a "Mov" label.
 */
using UnityEngine;

public class SPMMassSlow : SPM {
    private SPMMassSlow(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FOE;
        this.aiUsage = false;
        this.rangeType = 3;
        this.aoeType = 3;
        this.sp = 15;
        this.name = "Mass Slow";
        this.description = "Reduces movement range of multiple opponents drastically for 1 turn.";

    }

    private static SPMMassSlow singleton = null;

    public static SPMMassSlow Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMMassSlow(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // A random value between 2 and the target's current movement range, negated. Range 5
            // gives a drop between 2 and 5.
            int amount = -Randomizer.getInt(2, chrTarget.GetMovRange());
            SPM.mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.MOV_RG, amount, BuffConstants.TURN));
            SPM.mReg.cmdQueue.AddEffect(EffectFactory.SPM_WEAKEN, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), null, null, null, true);
            SPM.mReg.cmdQueue.AddEffectLowPrio(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "Mov", amount, true, false);
        }
        catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMMassSlow");
        }
    }
}

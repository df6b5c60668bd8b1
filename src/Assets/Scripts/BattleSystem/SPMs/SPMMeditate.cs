/*
 * Resolves Meditate. The character at the target coordinate regains SP in proportion to the
 * actor's Pow and gets an Atk buff with a duration argument of 2. An "SP" label is queued normally
 * and the "Atk" label at the lowest priority.
 */
using UnityEngine;

public class SPMMeditate : SPM {
    private SPMMeditate(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FRIEND;
        this.aiUsage = true;
        this.rangeType = 0;
        this.aoeType = 1;
        this.sp = 0;
        this.name = "Meditate";
        this.description = "Increases the unit\'s attack strength for the next turn and recovers SP. (Pow).";
    }

    private static SPMMeditate singleton = null;

    public static SPMMeditate Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMMeditate(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // Pow acts as a percentage of SP max, so SPMax 80 with Pow 25 gives 20.
            int amount = chrTarget.GetSPMax() * chrActor.GetPow() / 100;
            // Then capped by the actor's missing SP: with 10 SP missing, 20 becomes 10.
            amount = Mathf.Min(amount, chrActor.GetSPMax() - chrActor.GetSP());
            chrTarget.SetSP(chrTarget.GetSP() + amount);
            // The label flag is true only for a positive gain, so a cast with no SP room passes 0
            // with the flag false.
            SPM.mReg.cmdQueue.AddEffect(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "SP", amount, amount > 0 ? true : false, false);
            // Pow 30 gives an Atk buff of 20.
            int buffAmount = chrActor.GetPow() * 2 / 3;
            SPM.mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.ATK, buffAmount, 2));
            SPM.mReg.cmdQueue.AddEffectLowestPrio(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "Atk", buffAmount, true, false);
        }
        catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMMeditate");
        }
    }
}

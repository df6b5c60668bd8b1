/*
 * Resolves Leg Strike: a full-Atk attack on the character at the target coordinate, then a fixed
 * one-point movement-range debuff for BuffConstants.TURN. A "Mov" label is queued through
 * AddEffectLowerPrio.
 */
using UnityEngine;

public class SPMLegStrike : SPM {
    private SPMLegStrike(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FOE;
        this.aiUsage = true;
        this.rangeType = 1;
        this.aoeType = 1;
        this.sp = 6;
        this.name = "Leg Strike";
        this.description = "Decreases an opponent\'s movement range for one turn and inflicts normal damage. (Atk).";
    }

    private static SPMLegStrike singleton = null;

    public static SPMLegStrike Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMLegStrike(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            // The attack runs first. If it throws, neither the debuff nor the label is added.
            SPM.mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk(), chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
            // Fixed at -1, unlike the random drop of 1 to 2 in SPMLegShot.
            int amount = -1;
            SPM.mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.MOV_RG, amount, BuffConstants.TURN));
            SPM.mReg.cmdQueue.AddEffectLowerPrio(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "Mov", amount, true, false);
        } catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMLegStrike");
        }
    }
}

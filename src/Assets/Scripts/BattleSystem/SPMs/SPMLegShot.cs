/*
 * Resolves Leg Shot: a full-Atk attack on the character at the target coordinate, then a
 * movement-range debuff lasting BuffConstants.TURN, then a "Mov" change label. The attack goes
 * through the combat engine, the debuff into the registry's buff list and the label into the
 * command queue, in that order.
 */
using UnityEngine;

public class SPMLegShot : SPM {
    private SPMLegShot(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FOE;
        this.aiUsage = true;
        this.rangeType = 4;
        this.aoeType = 1;
        this.sp = 6;
        this.name = "Leg Shot";
        this.description = "Decreases an opponent\'s movement range for 1 turn and inflicts normal damage. (Atk).";

    }

    private static SPMLegShot singleton = null;

    public static SPMLegShot Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMLegShot(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        try {
            Char chrTarget = SPM.mReg.charList.Get(target);
            SPM.mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk(), chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
            // A random value between 1 and 2, negated, so the buff lowers movement range.
            int amount = -Randomizer.getInt(1, 2);
            // If Attack throws, this debuff and the label are both skipped, because they follow it
            // in the same try block.
            SPM.mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), Attributes.MOV_RG, amount, BuffConstants.TURN));
            SPM.mReg.cmdQueue.AddEffect(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "Mov", amount, true, false);
        } catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMLegShot");
        }
    }
}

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
            Char member = SPM.mReg.charList.Get(target);
            int healAmount = chrActor.GetPow() * 11 / 4;
            int realHealAmount = Mathf.Min(healAmount, member.GetHPMax() - member.GetHP());
            if (member.GetHP() > member.GetHPMax())
                realHealAmount = 0;
            chrActor.IncAgg(realHealAmount / 2);
            SPM.mReg.cmdQueue.AddEffect(EffectFactory.SPM_HEAL, flagPlaySound, member.GetX(), member.GetY(), null, null, null, true);
            SPM.mReg.cmdQueue.AddEffectLowPrio(EffectFactory.BAS_ATTRIBUTE_CHANGE, flagPlaySound, member.GetX(), member.GetY(), "HP", realHealAmount, true, true);
            SPM.mReg.cmdQueue.DoHPChangeLowPrio(member, realHealAmount);
        }
        catch {
            if (GameConfiguration.IS_LOG_ON)
                Debug.Log("Exception SPMMassHeal");
        }
    }
}

/*
 * A single-target 12-SP strike dealing 1.25 times the actor's Atk, using the actor's own attack
 * type and a weapon-related effect. Create returns one shared instance.
 */
using System;
public class SPMViolentBlow : SPM
{
    private SPMViolentBlow(SystemRegistry reg, int id) : base(reg)
    {
        this.id = id;
        targetType = TARGET_TYPE_FOE;
        aiUsage = (true);
        rangeType = (1);
        aoeType = (1);
        sp = (12);

        name = "Piercing Strike";
        description = "A strike with increased damage to one adjacent enemy. (Atk).";
    }

    private static SPMViolentBlow singleton = null;
    public static SPMViolentBlow Create(SystemRegistry reg, int id)
    {
        if (singleton == null)
        {
            singleton = new SPMViolentBlow(reg, id);
        }
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
    {
        try
        {
            Char chrDefender = mReg.charList.Get(target);
            // Atk 10 gives 50/4 = 12 after truncation. The flags disallow a counter but allow a
            // critical hit and mark the hit as an SPM attack.
            mReg.ce.Attack(chrActor, chrDefender, (chrActor.GetAtk() * 5) / 4, chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, false, true, true);
        }
        catch
        {
            if (GameConfiguration.IS_LOG_ON)
            {
                UnityEngine.Debug.Log("Exception SPMViolentBlow");
            }
        }
    }
}

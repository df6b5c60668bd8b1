using System;
public class SPMUnholySmite : SPM
{
    private SPMUnholySmite(SystemRegistry reg, int id) : base(reg)
    {
        this.id = id;
        targetType = TARGET_TYPE_FOE;
        aiUsage = (true);
        rangeType = (1);
        aoeType = (1);
        sp = (38);

        name = "Unholy Smite";
        description = "A power based attack ignoring the opponent's defense. " +
            "Inflicts vast damage on humanoids. (Pow).";
    }

    private static SPMUnholySmite singleton = null;
    public static SPMUnholySmite Create(SystemRegistry reg, int id)
    {
        if (singleton == null)
        {
            singleton = new SPMUnholySmite(reg, id);
        }
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
    {
        try
        {
            Char chrDefender = mReg.charList.Get(target);
            int baseDamage = chrActor.GetPow();
            if (chrDefender.GetRace() == 1)
            {
                baseDamage = (baseDamage * 24) / 10;
            }
            mReg.ce.Attack(chrActor, chrDefender, baseDamage, 4, EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
        }
        catch
        {
            if (GameConfiguration.IS_LOG_ON)
            {
                UnityEngine.Debug.Log("Exception SPMUnholySmite");
            }
        }
    }
}

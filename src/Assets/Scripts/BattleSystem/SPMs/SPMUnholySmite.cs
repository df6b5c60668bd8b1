/*
 * A single-target special move costing 38 SP whose damage is the actor's Pow, multiplied by 2.4
 * when the defender's race is RACE_HUMAN. It is dealt as a holy-type attack that can be countered
 * and can be critical. Create hands out one shared instance, and ExecuteSPM resolves one target
 * coordinate per call.
 */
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
    /// <summary>
    /// Only the first call builds the instance, so later calls ignore their reg and id and return
    /// that first object.
    /// </summary>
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
            if (chrDefender.GetRace() == CharConstants.RACE_HUMAN)
            {
                // Multiplying before dividing keeps the fraction until the end. For example, Pow
                // 25 gives 600/10 = 60, and Pow 7 gives 168/10 = 16 after truncation.
                baseDamage = (baseDamage * 24) / 10;
            }
            mReg.ce.Attack(chrActor, chrDefender, baseDamage, CharConstants.ATK_TYPE_HOLY, EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
        }
        catch
        {
            // Any exception from the lookup, the race check or the attack is swallowed here, and
            // it is only logged when IS_LOG_ON is set.
            if (GameConfiguration.IS_LOG_ON)
            {
                UnityEngine.Debug.Log("Exception SPMUnholySmite");
            }
        }
    }
}

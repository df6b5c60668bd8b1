/*
 * A 16-SP move with rangeType 0 and aoeType 5 whose ExecuteSPM deals half the actor's Atk to the
 * character at the given coordinate. It plays no visual effect and allows no counter. Like the
 * other moves, a single instance is shared through Create.
 */
using System;
public class SPMWarCry : SPM
{
	private SPMWarCry(SystemRegistry reg, int id) : base(reg)
	{
        this.id = id;
        targetType = TARGET_TYPE_FOE;
        aiUsage = (true);
        rangeType = (0);
        aoeType = (5);
        sp = (16);

        name = "War Cry";
        description = "Medium amount of damage to all adjacent characters. (Atk).";
    }

    private static SPMWarCry singleton = null;
    public static SPMWarCry Create(SystemRegistry reg, int id)
    {
        if (singleton == null)
        {
            singleton = new SPMWarCry(reg, id);
        }
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
    {
        try
        {
            Char chrDefender = mReg.charList.Get(target);
            // Atk 15 gives 750/100 = 7, so odd Atk values lose their half point.
            mReg.ce.Attack(chrActor, chrDefender, (chrActor.GetAtk() * 50) / 100, chrActor.GetAtkType(), EffectFactory.NONE, flagPlaySound, false, true, true);
        }
        catch
        {
    		if (GameConfiguration.IS_LOG_ON) {
                UnityEngine.Debug.Log("Exception SPMWarCry");
            }
        }
    }
}

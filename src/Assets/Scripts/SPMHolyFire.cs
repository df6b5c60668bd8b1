/*
 * Foe skill that deals holy damage from 60 percent of the actor's Pow with the holy fire effect,
 * in a single Attack call. Exceptions are swallowed and logged only when logging is on.
 */
using UnityEngine;

public class SPMHolyFire : SPM
{
	private SPMHolyFire(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		rangeType = 3;
		aoeType = 1;
		sp = 12;
		name = "Holy Fire";
		description = "Medium amount of holy damage that cannot be resisted. (Pow).";
	}

	private static SPMHolyFire singleton = null;

	public static SPMHolyFire Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMHolyFire(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			// Pow 25 gives 1500 / 100 = 15.
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetPow() * 60 / 100, CharConstants.ATK_TYPE_HOLY, EffectFactory.ATK_FIRE_HOLY, flagPlaySound, false, true, true);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMHolyFire");
			}
		}
	}
}

/// <summary>
/// Foe skill that deals magical damage from 90 percent of the actor's Pow with the fire effect, in
/// one Attack call.
/// </summary>
public class SPMFire : SPM
{
	private SPMFire(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		rangeType = 3;
		aoeType = 1;
		sp = 7;
		name = "Fire";
		description = "Heavy magical damage to one opponent. (Pow).";
	}

	private static SPMFire singleton = null;

	public static SPMFire Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMFire(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			// Integer scaling: Pow 25 gives 2250 / 100 = 22.
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetPow() * 90 / 100, CharConstants.ATK_TYPE_MAGICAL, EffectFactory.ATK_FIRE, flagPlaySound, false, true, true);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMFire");
			}
		}
	}
}

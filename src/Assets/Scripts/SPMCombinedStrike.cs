/// <summary>
/// Foe skill that makes one attack with the actor's Atk raised by 40 percent, using the actor's own
/// attack type and weapon effect. Create hands out one shared instance, and ExecuteSPM swallows any
/// exception, logging it only when logging is on.
/// </summary>
public class SPMCombinedStrike : SPM
{
	private SPMCombinedStrike(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		rangeType = 1;
		aoeType = 1;
		sp = 13;
		name = "Combined Strike";
		description = "A combined strike from rider and mount. Cannot be countered. (Atk).";
	}

	private static SPMCombinedStrike singleton = null;

	public static SPMCombinedStrike Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMCombinedStrike(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			// Integer math truncates: Atk 25 gives 3500 / 100 = 35, and Atk 7 gives 980 / 100 = 9.
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk() * 140 / 100, chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, false, true, true);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMCombinedStrike");
			}
		}
	}
}

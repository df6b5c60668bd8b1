/// <summary>
/// Self skill that ignores target and acts on the actor. A roll of 90 or less hides the actor and
/// queues a stealth effect; otherwise a failure effect is queued.
/// </summary>
public class SPMHide : SPM
{
	private SPMHide(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FRIEND;
		aiUsage = true;
		rangeType = 0;
		aoeType = 1;
		sp = 5;
		name = "Stealth";
		description = "90% chance to hide in plain sight until the end of turn. Stealthy characters cannot be harmed.";
	}

	private static SPMHide singleton = null;

	public static SPMHide Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMHide(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			int rnd = Randomizer.getInt(1, 100);
			if (rnd <= 90)
			{
				mReg.cmdQueue.AddEffect(EffectFactory.SPM_STEALTH, flagPlaySound, chrActor.GetX(), chrActor.GetY(), null, null, null, false);
				// Hiding is queued through cmdQueue after the stealth effect, rather than being
				// applied to the character directly here.
				mReg.cmdQueue.SetHidden(chrActor, true);
			}
			else
			{
				mReg.cmdQueue.AddEffect(EffectFactory.BAS_FAILURE, flagPlaySound, chrActor.GetX(), chrActor.GetY(), null, null, null, false);
			}
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMHide");
			}
		}
	}
}

/// <summary>
/// Foe skill that attacks with the actor's unscaled Atk but always as holy damage, using the
/// weapon-related effect. Create returns one shared instance, and any exception is swallowed.
/// </summary>
public class SPMDeathStrike : SPM
{
	private SPMDeathStrike(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		rangeType = 1;
		aoeType = 1;
		sp = 20;
		name = "Death Strike";
		description = "Kills instantly in case of a critical hit, if the opponent has the same or lower level. (Atk).";
	}

	private static SPMDeathStrike singleton = null;

	public static SPMDeathStrike Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMDeathStrike(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			// ATK_TYPE_HOLY takes the place of chrActor.GetAtkType(), so the damage type does not
			// depend on the actor's own attack type.
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk(), CharConstants.ATK_TYPE_HOLY, EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMDeathStrike");
			}
		}
	}
}

/// <summary>
/// Same sequence as the crit shot skill: a crit buff that tops the actor up to 100 for
/// BuffConstants.TURN turns, then an Atk-based attack. It differs only in its SP cost, its range
/// setting and the seventh Attack argument.
/// </summary>
public class SPMCriticalStrike : SPM
{
	private SPMCriticalStrike(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		rangeType = 1;
		aoeType = 1;
		sp = 18;
		name = "Critical Strike";
		description = "A focused strike to one adjacent enemy with 100% critical chance. (Atk).";
	}

	private static SPMCriticalStrike singleton = null;

	public static SPMCriticalStrike Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMCriticalStrike(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			// The buff is added before Attack so the raised crit chance is already present for the
			// hit; a crit chance of 30 gives a +70 buff.
			mReg.buffList.AddBuff(new Buff(chrActor, chrActor.GetFaction(), Attributes.CRIT, 100 - chrActor.GetCritChance(), BuffConstants.TURN));
			Char chrTarget = mReg.charList.Get(target);
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk(), chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMCriticalStrike");
			}
		}
	}
}

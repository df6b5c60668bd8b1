/// <summary>
/// Foe skill that first buffs the actor's crit chance up to 100 for BuffConstants.TURN turns, then
/// attacks with the actor's Atk, attack type and weapon effect. The buff is added first so that it
/// is in place when Attack runs.
/// </summary>
public class SPMCriticalShot : SPM
{
	private SPMCriticalShot(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		rangeType = 10;
		aoeType = 1;
		sp = 24;
		name = "Critical shot";
		description = "A shot with 100% critical chance at the cost of slightly decreased bow range. (Atk).";
	}

	private static SPMCriticalShot singleton = null;

	public static SPMCriticalShot Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMCriticalShot(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			// The delta is the gap to 100: a crit chance of 15 gives +85, and a chance already
			// above 100 gives a negative delta.
			mReg.buffList.AddBuff(new Buff(chrActor, chrActor.GetFaction(), Attributes.CRIT, 100 - chrActor.GetCritChance(), BuffConstants.TURN));
			Char chrTarget = mReg.charList.Get(target);
			mReg.ce.Attack(chrActor, chrTarget, chrActor.GetAtk(), chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, false, true, true);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMCriticalShot");
			}
		}
	}
}

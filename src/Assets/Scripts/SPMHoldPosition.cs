using UnityEngine;

public class SPMHoldPosition : SPM
{
	private SPMHoldPosition(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FRIEND;
		aiUsage = false;
		rangeType = 0;
		aoeType = 1;
		sp = 7;
		name = "Hold Position";
		description = "Increases physical and bow defense slightly for 1 turn. (Pow).";
	}

	private static SPMHoldPosition singleton = null;

	public static SPMHoldPosition Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMHoldPosition(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			int value = chrActor.GetPow() / 3;
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), 5, value, 1));
			mReg.buffList.AddBuff(new Buff(chrTarget, chrActor.GetFaction(), 6, value, 1));
			mReg.cmdQueue.AddEffect(200, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), null, null, null, false);
			mReg.cmdQueue.AddEffect(4, flagPlaySound, chrTarget.GetX(), chrTarget.GetY(), "Def%", value, false, false);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMHoldPosition");
			}
		}
	}
}

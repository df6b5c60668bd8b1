using UnityEngine;

public class SPMDrainLife : SPM
{
	private SPMDrainLife(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = 1;
		aiUsage = true;
		rangeType = 3;
		aoeType = 1;
		sp = 10;
		name = "Drain Life";
		description = "Weapon based damage absorbing hit points from an opponent. (Pow).";
	}

	private static SPMDrainLife singleton = null;

	public static SPMDrainLife Create(SystemRegistry reg, int id)
	{
		if (singleton == null)
		{
			singleton = new SPMDrainLife(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char @char = mReg.charList.Get(target);
			Damage damage = mReg.ce.CalculateEffectiveDamage(chrActor, @char, chrActor.GetPow() * 8 / 10, chrActor.GetAtkType(), true);
			int num = Mathf.Min(damage.amount * 1 / 2, @char.GetHP());
			num = Mathf.Max(0, Mathf.Min(num, chrActor.GetHPMax() * 3 - chrActor.GetHP()));
			chrActor.IncAgg(num * 2 / 5);
			mReg.ce.AttackWithPrecalculatedDmg(chrActor, @char, damage.amount, damage.flagCritical, 204, flagPlaySound, false, true);
			mReg.cmdQueue.AddEffectLowestPrio(4, flagPlaySound, chrActor.GetX(), chrActor.GetY(), "HP", num, true, false);
			mReg.cmdQueue.DoHPChangeLowestPrio(chrActor, num);
		}
		catch
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				UnityEngine.Debug.Log("Exception SPMDrainLife");
			}
		}
	}
}

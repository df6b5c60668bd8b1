/*
 * Moves the caster onto the tile beside the target on its own side, then attacks at Atk * 110 /
 * 100. Against a target wielding a bow it uses Atk * 18 / 10 instead. It also raises the caster's
 * aggro by Atk / 2.
 */
using System;
using UnityEngine;

/**
 * moves next to the target and attacks with increased atk
 */
public class SPMCharge : SPM
{
	private SPMCharge(SystemRegistry reg, int id) : base(reg)
	{
		this.id = id;
		targetType = TARGET_TYPE_FOE;
		aiUsage = true;
		
		rangeType = 11;
		aoeType = 1;
		sp = 10;
		
		name = "Charge";
		description = "The unit charges into an enemy. Especially effective against archers. (Atk).";
	}
	
	private static SPMCharge singleton = null;
	
	/// <summary>
	/// The first call builds the singleton; reg and id from later calls are ignored.
	/// </summary>
	public static SPMCharge Create(SystemRegistry reg, int id)
	{
		if(singleton == null)
		{
			singleton = new SPMCharge(reg, id);
		}
		return singleton;
	}

	protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
	{
		try
		{
			Char chrTarget = mReg.charList.Get(target);
			
			// move 1 step towards target
			Coord nextStep = new Coord();
			// The checks run in order and each overwrites the last, so a Y difference overrides an
			// X difference. With the actor at (2,5) and the target at (6,3), X gives (5,3), then Y
			// gives (6,4), which is the final step.
			if(chrActor.GetX() < target.GetX() )
			{
				nextStep.Set(target.GetX() - 1, target.GetY() );
			}
			if(chrActor.GetX() > target.GetX() )
			{
				nextStep.Set(target.GetX() + 1, target.GetY() );
			}
			if(chrActor.GetY() < target.GetY() )
			{
				nextStep.Set(target.GetX(), target.GetY() - 1);
			}
			if(chrActor.GetY() > target.GetY() )
			{
				nextStep.Set(target.GetX(), target.GetY() + 1);
			}
			mReg.cmdQueue.MoveTo(chrActor, nextStep.GetX(), nextStep.GetY(), 0.03f);
			
			// Atk 20 gives 22 in general, or 36 against a target wielding a bow.
			int atq = chrActor.GetAtk() * 110 / 100;
			if(chrTarget.GetWpnCatalogId() == Item.CATALOG_ID_BOWS)
			{
				atq = chrActor.GetAtk() * 18 / 10;
			}
			mReg.ce.Attack(chrActor, chrTarget, atq, chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, true, true, true);
			
			// increase agg
			chrActor.IncAgg(chrActor.GetAtk() / 2);
		}
		catch
		{
			if(GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception SPMCharge");
		}
	}
}

/*
 * Base class for battle spells and martial arts; each subclass fills the protected fields in its
 * constructor and supplies ExecuteSPM for one target tile. Execute expands the chosen tile into
 * area coordinates with AoE, grants the actor experience, and runs ExecuteSPM on the actor's
 * current GetSPMUsed() for each tile. It then charges that SPM's SP cost, queues the used-SPM
 * reset and may queue a level-up. The actor's used SPM must therefore be set before Execute is
 * called. The registry and configuration are static, so all instances share them.
 */
using System;
using UnityEngine;

/**
 * abstract Spell or Martial Art class
 */
abstract public class SPM
{
	// types of possible targets
	public const byte TARGET_TYPE_FOE = 1;
	public const byte TARGET_TYPE_FRIEND = 2;
	public const byte TARGET_TYPE_UNOCCUPIED_FIELD = 3;

	public const int SPM_ID_TRAP = -1;
	public const int SPM_ID_BERSERK = -1;
	public const int SPM_ID_BOOST_AS = -1;
	public const int SPM_ID_PRESENT = -1;
	public const int SPM_ID_RALLY = -1;
	public const int SPM_ID_HEAVY_ARMOR = -1;
		
	protected int id;
	protected byte targetType;
	protected bool aiUsage;
	protected String name;
	protected String description;
	protected int rangeType;
	protected int aoeType;
	protected int sp;
	
	/// <summary>
	/// Static and assigned in every constructor, so the registry passed to the most recently
	/// constructed subclass is the one all SPMs use.
	/// </summary>
	protected static SystemRegistry mReg;
	protected static GameConfiguration res;
	
	public Attributes attributeGain;
	
	/// <summary>
	/// Set to false here; none of the subclasses shown change it.
	/// </summary>
	protected bool flagPassiveSkill;
	
	public SPM(SystemRegistry registry)
	{
		mReg = registry;
		res = registry.cfg;
		flagPassiveSkill = false;
		attributeGain = null;
	}

	protected abstract void ExecuteSPM(Char chrActor, Coord target, bool flagSound);
	
			
	
		
	// shared methods	***************************************************
	
	private static int[] frameSequence = {0, 1, 2, 3, 2, 1};
	
	/**
	 * Executes a Skill / Spell
	 */
	public virtual void Execute(Char chrActor, Coord posTarget)
	{
		// If the area yields no coordinates, Execute returns before any animation, experience gain
		// or SP cost.
		CoordList targetList = AoE.GetAreaEffectCoords(posTarget, aoeType);
		int targetsLength = targetList.GetSize();
		
		if(targetsLength == 0)
		{
			return;
		}
		
		// frame-based animation
		if(chrActor.GetWpnCatalogId() == Item.CATALOG_ID_STAFFS)
		{
			mReg.cmdQueue.StartFrameSequenceAttackHigh(chrActor, posTarget);
		}
		
		// increase exp for actor		
		chrActor.SetExp(chrActor.GetExp() + mReg.ce.GetExpForAction(chrActor) );
		
		// play sound only for the first target
		bool flagPlaySound = true;
		// Experience has already been added once, however many tiles are in the area.
		for(int i=0; i<targetsLength; i++)
		{
			Coord pos = targetList.Get(i);
			Char chrTarget = mReg.charList.Get(pos);
						
			// Unoccupied-field SPMs run on every tile in the area, whatever stands there, and
			// always with sound on.
			if(GetTargetType() == TARGET_TYPE_UNOCCUPIED_FIELD)
			{
				chrActor.GetSPMUsed().ExecuteSPM(chrActor, pos, true);
			}
			else
			if(chrTarget != null && !chrTarget.IsHidden() )
			{
				// Only visible occupants are affected; sound plays for the first one only. Each
				// non-hostile target of a foe-type SPM takes back one action's worth of
				// experience. With a gain of 10 and two allies hit, the net change is -10.
				chrActor.GetSPMUsed().ExecuteSPM(chrActor, pos, flagPlaySound);
				flagPlaySound = false;
				
				// setback experience gain when Spell or Skill is used against an ally.
				if(! Faction.IsWarBetween(chrActor.GetFaction(), chrTarget.GetFaction() ) && GetTargetType() == TARGET_TYPE_FOE)
					chrActor.SetExp(chrActor.GetExp() - mReg.ce.GetExpForAction(chrActor) );
			}
		}
		// The war cry sound is played once, after all targets. A failure is only logged.
		if(chrActor.GetSPMUsed().GetId() == SPMType.ID_WAR_CRY)
		{
			try
			{
				mReg.mgrSound.PlaySound(GameConfiguration.SOUND_WAR_CRY);
			}
			catch
			{
				if(GameConfiguration.IS_LOG_ON)
					Debug.Log("Exception SPM.Execute play sound");
			}
		}

		// reduce sp		
		chrActor.SetSP(chrActor.GetSP() - chrActor.GetSPMUsed().GetSP() );
		
		// The SP cost is read from the used SPM before this reset is queued.
		mReg.cmdQueue.ResetSPMUsed(chrActor);
		
		// A level-up is only queued while the actor still has HP above zero.
		if(chrActor.GetHP() > 0 && chrActor.CheckLvlUp())
		{
			mReg.cmdQueue.AddEffectLvlUp(chrActor);
			mReg.cmdQueue.LvlUp(chrActor);
		}
	}
	
	// usual Getter **************************************************
	public int GetId()
	{
		return id;
	}
	
	public int GetTargetType()
	{
		return targetType;
	}
	
	public String GetName()
	{
		return name;
	}
	
	public String GetDescription()
	{
		return description;
	}
	
	public int GetRangeType()
	{
		return rangeType;
	}
	
	public int GetMaxRange()
	{
		// The maximum range is looked up from rangeType, not stored.
		return ActRng.GetMaxRange(rangeType);
	}
	
	public int GetAffectedTileRadius()
	{
		// aoeType 1 gives radius 1; any other value gives 2.
		return aoeType == 1 ? 1 : 2;
	}
	
	public int GetSP()
	{
		return sp;
	}
	
	public bool IsUsedByAI()
	{
		return aiUsage;
	}
	
	/// <summary>
	/// Returns the shared static array itself, so a caller that changes it changes it for every
	/// caller.
	/// </summary>
	public static int[] GetCursorFrameSequence()
	{
		return frameSequence;
	}
	
	public bool IsPassiveSkill()
	{
		return flagPassiveSkill;
	}
	
	public int GetAoEType()
	{
		return aoeType;
	}
}

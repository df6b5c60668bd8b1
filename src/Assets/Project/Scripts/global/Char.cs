/*
 * Models one battle unit (ally, enemy or neutral) on top of the inherited attribute set. It holds
 * the unit's level, experience, skills, equipment slots and AI scratch state, plus a gold purse
 * shared by all units. The constructor records identity, reserves a unique first name and runs
 * Init to reset level and stats. It can also build the sprite, faction flag, elite mark, hidden
 * marker and HP label through the registry factory; otherwise Activate builds them later. Grid
 * position lives only in the character sprite, so position, distance, range and movement calls
 * need those objects. Turn state, faction and hiding choose the animation frames, and SetHP keeps
 * the HP label in step with the value.
 */
using UnityEngine;

/**
 * A char is the atomic object of a game. It represent either the player or an enemy.
 */
public class Char : Attributes {	
	
	///////////////////////////////////////////////////////////////////////////
	// STATIC
	///////////////////////////////////////////////////////////////////////////
	
	public const int TOP_ELITE_LVL = 101;
	/// <summary>
	/// Not read anywhere in this class; it is exposed as a shared aggro value.
	/// </summary>
	public const int AGG_FIGHT_TO_THE_DEATH = 10000;
	
	///////////////////////////////////////////////////////////////////////////
	// MEMBERS
	///////////////////////////////////////////////////////////////////////////
	
	protected SystemRegistry mReg;
	
	protected byte classId;
	public byte templateId; // PUBLIC IS NEEDED!
	protected GridSpriteChar goCharacter;
	protected Flag goFlag;
	protected GridSprite goEliteMark;
	protected GridSprite goHidden;
	protected FontHP fontHP;
	public string className;
	/// <summary>
	/// IsNeutral treats 2 as neutral, and any value other than 0 or 1 falls to the neutral flag
	/// frames in the frame-sequence switches.
	/// </summary>
	protected int faction; // 0 = ally, 1 = enemy
	protected int gender;
	protected int race;
	protected int hireFee;
	
	public byte wpnCatalogId;
	public byte armorCatalogId;
	
	protected int rangeType;
		
	protected string firstName;
	protected int eliteLvl;
	
	// LEVEL UP
	private int lvl = 0;
	private int exp = 0;
	
	// GOLD
	protected static int gold = 0;
	
	/// <summary>
	/// Stored even when no sprites exist; SetFinishedTurn only updates visuals when goCharacter is
	/// present.
	/// </summary>
	protected bool flagHasFinishedTurn;
	
	private bool flagHidden;
	
	protected bool flagPoolCharacter;
	protected bool flagActionInvokedFromPool;
	
	// Char Attributes
	
	public SPMMiniList spmMiniList; // this is a fixed list that contains all the skill the char has
	/// <summary>
	/// Set through SetSPMUsed, which also pushes the skill name (or an empty string for null) to
	/// the game's text display.
	/// </summary>
	protected SPM spmUsed;			// this is the skill that is to be executed on an attack
	
	/// <summary>
	/// Filled as a side effect of CanBeTrained and returned by GetTrainer, so it reflects the most
	/// recent CanBeTrained call.
	/// </summary>
	protected Char chrTrainer;
	
	/// <summary>
	/// Defaults every new char to the hunter role until SetAIRole changes it.
	/// </summary>
	private int ai_role = CharConstants.AI_ROLE_HUNTER;
	private int ai_actionType;
	
	private CoordList ai_walkingPath;
	private Coord ai_posTarget;
	private int ai_victimHpAfterSimulatedAttack;
	private Coord ai_courierTarget;
	
	private int turnsStillKnockedOut;
	
	private bool flagSummoned;
	
	private float frameSequenceSpeedActive;
	
	private bool flagKeyChar;
	
	private byte focussedAttrib;
	
	
	// Other:
	public MiniItem[] equipment;
	
	/// <summary>
	/// Cleared by Rest together with the other per-battle state.
	/// </summary>
	public int pendingHPLoss;
	public bool flagKillRewardGranted;
	
	

	private string filename;

	/// <summary>
	/// Reused by SetHPPosition on every HP update instead of building a new vector each time.
	/// </summary>
	protected Vector3 fontHPPosition = new Vector3();
	
	/// <summary>
	/// Active flag sequences loop back through the middle frame (1,2,3,2) for a back-and-forth
	/// wave. The inactive sequences hold a single still frame.
	/// </summary>
	private static int[] frameFactionFlagAllyActive = {1,2,3,2};
	private static int[] frameFactionFlagAllyInactive = {0};
	
	private static int[] frameFactionFlagEnemyActive = {5,6,7,6};
	private static int[] frameFactionFlagEnemyInactive = {4};
	
	private static int[] frameFactionFlagNeutralEnemyActive = {9, 10, 11, 10};
	private static int[] frameFactionFlagNeutralEnemyInactive = {8};
	
	private static int[] frameFactionFlagNeutralAllyActive = {13, 14, 15, 14};
	private static int[] frameFactionFlagNeutralAllyInactive = {12};
	
	protected int atkType = ATK_TYPE_PHYSICAL;
	
	/// <summary>
	/// Percent thresholds used by SetHP to pick the HP label colour: below 33 uses one material,
	/// below 70 another, otherwise the default.
	/// </summary>
	public static int HP_WOUNDED_PER_CENT = 70;
	public static int HP_LOW_ALERT_PER_CENT	= 33;
	public static int HP_ALMOST_DEAD = 10;
	
	/// <summary>
	/// Values stored in ai_actionType through SetAIActionType.
	/// </summary>
	public static int AI_ACTION_ATTACK	= 1;
	public static int AI_ACTION_SPM		= 2;
	
	///////////////////////////////////////////////////////////////////////////
	// METHODS
	///////////////////////////////////////////////////////////////////////////
	
	public Char (SystemRegistry reg
			, string filename
			, byte classId
			, string firstName
			, byte gender
			, int faction
			, bool flagKeyChar
			, int eliteLvl
			, bool flagSummoned
			, float frameSequenceSpeedActive
			, bool flagWithGameObjects
			)
	{
		// mReg must be assigned before Init runs, because Init calls SetExp, which reads
		// mReg.cfg.CHAR_MAX_LVL.
		this.mReg = reg;
		this.filename = filename;
		this.classId = classId;
		// Gender is stored before the name is chosen, because NameDB picks and locks names per
		// gender via GetGender.
		this.gender = gender;
		this.faction = faction;
		this.flagKeyChar = flagKeyChar;
		this.eliteLvl = eliteLvl;
		this.flagSummoned = flagSummoned;
		this.frameSequenceSpeedActive = frameSequenceSpeedActive;
		
		// Four slots, each starting as an empty MiniItem (type 0 means nothing equipped). Slot 0
		// is read as the weapon and slot 1 as the armor.
		equipment = new MiniItem[4];
		equipment[0] = new MiniItem();
		equipment[1] = new MiniItem();
		equipment[2] = new MiniItem();
		equipment[3] = new MiniItem();
		
		// An empty name asks NameDB for a unique one. Either path goes through SetFirstName, so
		// the name is locked against reuse.
		if (firstName.Equals(string.Empty)) {
			SetFirstName(NameDB.GetUniqueName(GetGender()));
		} else {
			SetFirstName(firstName);
		}
		
		Init();
		
		// When false, no sprites are built here; Activate creates them on first placement.
		if (flagWithGameObjects) {
			CreateGameObjects(filename);
		}
	}

	private void CreateGameObjects(string filename) {
		// The initial speed of 0.2 is replaced at the end by SetFrameSequenceActive, which applies
		// frameSequenceSpeedActive.
		goCharacter = mReg.factory.CreateCharacter(mReg, filename);
		goCharacter.SetFrameSequenceSpeed(0.2f);
		goCharacter.SetRandomStartFrame();

		// Must follow sprite creation, because the flag, elite mark and hidden marker copy
		// goCharacter's position and become its children.
		CreateFactionFlagAndEliteMark();
		
		fontHP = mReg.factory.CreateFontHP(mReg);
		// Parenting the HP label to the character makes it follow the sprite; SetHPPosition still
		// recomputes its exact offset.
		fontHP.transform.parent = goCharacter.transform;
		
		SetFrameSequenceActive();
	}
	
	public void SetGameObjectName() {
	    if (goCharacter != null) {
	        goCharacter.name = "Char " + GetFirstName() + " - " + className;
	    }
	}
	
	private void CreateFactionFlagAndEliteMark() {
		goFlag = mReg.factory.CreateFlag(mReg);
		goFlag.transform.position = goCharacter.transform.position;
		goFlag.transform.parent = goCharacter.transform;
		goFlag.SetRandomStartFrame();
		goFlag.SetFrameSequenceSpeed(0.2f);
		
		// Only elite chars get a mark. Levels above TOP_ELITE_LVL show frame 1 and lower elite
		// levels show frame 0: e.g. 101 gives frame 0 and 102 gives frame 1.
		if (eliteLvl > 0) {
			goEliteMark = mReg.factory.CreateEliteMark(mReg);
			goEliteMark.transform.position = goCharacter.transform.position;
			goEliteMark.transform.parent = goCharacter.transform;
			if (eliteLvl > TOP_ELITE_LVL) {
				goEliteMark.SetFrameSequence(new int[] { 1 });
			} else {
				goEliteMark.SetFrameSequence(new int[] { 0 });
			}
		}

		// hidden char
	    int sIdx = -1;
		// Only the five listed classes get a hidden marker, each using its own frame index 0 to 4;
		// every other class keeps sIdx at -1 and gets none.
		switch(classId) {
			case GameConfiguration.CLASS_ASSASSIN: sIdx = 0; break;
			case GameConfiguration.CLASS_MURDERER: sIdx = 1; break;
			case GameConfiguration.CLASS_RANGER: sIdx = 2; break;
			case GameConfiguration.CLASS_THIEF: sIdx = 3; break;
			case GameConfiguration.CLASS_TRICKSTER: sIdx = 4; break;
		}

	    if (sIdx != -1) {
	        goHidden = mReg.factory.CreateHiddenSprite(mReg);
	        goHidden.transform.position = goCharacter.transform.position;
	        goHidden.transform.parent = goCharacter.transform;
	        goHidden.SetFrameSequence(new[] {sIdx});
	    }
	}
		
	/*! The init function is necesary for class creation, every different set o char use it */
	protected void Init () {
		spmMiniList = new SPMMiniList();
		spmUsed = null;

	    SetLvl(1);
		SetExp(0);

		hp = 1;
		SetHPMax(1);
		
		aggro = 1;
		
		ai_courierTarget = new Coord(0,0);
	}
	
	/**
	 * The following method is called when an enemy or ally appears on the screen
	 * or it isn't the actor's turn.
	 */
	public void SetFrameSequenceActive() {
		// Chars built without game objects have no sprites to animate, so all visual calls return
		// early.
		if (goCharacter == null) {
			return;
		}
		
		goCharacter.SetFrameSequenceSpeed(frameSequenceSpeedActive);
		goCharacter.SetFlipVertically(false);
		goCharacter.SetFrameSequence(GridSpriteChar.STAND); // raise head
		// For factions other than 0 and 1, the flag depends on Faction.IsWarNeutralAlly(): when it
		// is true the 9 to 11 frame loop is used, otherwise the 13 to 15 loop.
		switch(faction) {
			case 0: goFlag.SetFrameSequence(frameFactionFlagAllyActive); break;
			case 1: goFlag.SetFrameSequence(frameFactionFlagEnemyActive); break;
			default: 
				if(Faction.IsWarNeutralAlly()) {
					goFlag.SetFrameSequence(frameFactionFlagNeutralEnemyActive);
				} else {
					goFlag.SetFrameSequence(frameFactionFlagNeutralAllyActive);
				}
				break;
				
		}
	} 

	/**
	 * The following method sets the char to the inactive animation and
	 * is called when an enemy or ally already finished their turn.
	 */
	public void SetFrameSequenceInactive() {
		if (goCharacter == null) {
			return;
		}
		
		goCharacter.SetFlipVertically(false);
	    // Unlike the active sequence, the speed is not changed here, so the last speed set stays
	    // in effect.
	    goCharacter.SetFrameSequence(GridSpriteChar.FROZEN);
	
		switch(faction) {
			case 0: goFlag.SetFrameSequence(frameFactionFlagAllyInactive); break;
			case 1: goFlag.SetFrameSequence(frameFactionFlagEnemyInactive); break;
			default: 
				if(Faction.IsWarNeutralAlly()) {
					goFlag.SetFrameSequence(frameFactionFlagNeutralEnemyInactive);
				} else {
					goFlag.SetFrameSequence(frameFactionFlagNeutralAllyInactive);
				}
				break;
		}
	}

	public void SetFrameSequenceDeath() {
		if (goCharacter == null) {
			return;
		}
		
		goCharacter.SetFrameSequenceSpeed(0.15f);
		goCharacter.SetFrameSequence(GridSpriteChar.DEATH);
		
		// A failure to play the death sound is swallowed so the death animation still proceeds; it
		// is only logged when logging is on.
		try {mReg.mgrSound.PlaySound(GameConfiguration.SOUND_DEATH);} catch {
				if (GameConfiguration.IS_LOG_ON) Debug.Log("Exception Char.SetFrameSequenceDeath");}
	} 
	
	/**
	 * The following method plays the attack movement animation
	 */
	public void StartFrameSequenceAttack(Coord dest) {		
		if (goCharacter == null) {
			return;
		}

		int[] frameSequence = null;
		bool flipHorizontally = false;
		// Horizontal offset wins over vertical. For example, from (3,5) to (3,4) X is equal and 5
		// > 4, so ATTACK_NORTH is chosen; a target on the same tile falls through to ATTACK_SOUTH.
		// Only the east attack flips the sprite horizontally.
		if (GetX() < dest.GetX()) {
			flipHorizontally = true;
			frameSequence = GridSpriteChar.ATTACK_EAST;
		} else if (GetX() > dest.GetX()) {
			frameSequence = GridSpriteChar.ATTACK_WEST;
		} else if (GetY() > dest.GetY()) {
			frameSequence = GridSpriteChar.ATTACK_NORTH;
		} else {
			frameSequence = GridSpriteChar.ATTACK_SOUTH;
		}
		
		float frameSpeed = 0.05f;

		// Staff wielders animate at 0.16 instead of 0.05, roughly three times slower.
		if (GetWpnCatalogId() == Item.CATALOG_ID_STAFFS) {

		  	// delay the attack to wait for the side view explosion, approximately.
			// See: CalcedAction.getMessageAttackPreview
		    frameSpeed = 0.16f;
		}
		
		// Show the confrontation animation.
		goCharacter.SetFrameSequenceTemporary(frameSequence, frameSpeed, flipHorizontally);
	}
	
	// returns the equipped Item for the slot of a certain Catalog Id
	public Item GetEquippedItem(byte itemCatalogId) {
	
		// We do not know yet, which equipped weapon or armor we need.
		int slotIndex = mReg.items.GetItemSlotForCatalogId(itemCatalogId);
		
		// The item registry maps a catalog id to an equipment slot index into the four-element
		// equipment array.
		if (slotIndex < 0) { // This is an item which is non-equippable, such as potions.
			return null; // silent error
		}
		
		if (equipment[slotIndex].type == 0) { // nothing equipped in this slot
			return null; // silent error.
		}
		
		// The item is looked up from the slot's stored type and level rather than kept as an
		// object on the char.
		return mReg.items.GetItem(equipment[slotIndex].type, equipment[slotIndex].lvl);
	}
	
	public int GetGender() {
		return gender;
	}

	public void SetRace(int theRace) {
		race = theRace;
	}
	
	public int GetRace() {
		return race;
	}

	public void SetKeyChar(bool flag) {
		flagKeyChar = flag;
	}
	
	public bool IsKeyChar() {
		return flagKeyChar;
	}
	
	public bool IsSummoned() {
		return flagSummoned;
	}
	
	public void SetHireFee(int amount) {
		hireFee = amount;
	}
	
	public int GetHireFee() {
		return hireFee;
	}
	
	/**
	 * This is called when resting in the camp; heal characters back to 100% HP, remove status changes.
	 */
	public void Rest() { 
		// Buffs are removed before HP and SP are refilled. SetHP is overridden, so the HP label
		// text and colour also refresh here.
		mReg.buffList.RemoveBuffs(this);
		
		SetHP(GetHPMax());
		SetSP(GetSPMax());
		SetTurnsStillKnockedOut(0);
		SetAgg(0);

		SetHidden(false);
		SetFinishedTurn(false);
		pendingHPLoss = 0;
	}
	
	public void SetFaction(int faction) {
		this.faction = faction;
		
		// Re-applies the current turn state so the flag immediately shows the new faction's
		// colours.
		if (HasFinishedTurn()) {
			SetFrameSequenceInactive();
		} else {
			SetFrameSequenceActive();
		}
	}
	
	public int GetFaction() {
		return faction;
	}
	
	public bool IsEnemy() {
		return faction == 1;
	}
	
	public bool IsAlly() {
		return faction == 0;
	}

	public bool IsNeutral() {
		return faction == 2;
	}
	
	public bool IsActionInvokedFromPool() {
		return flagActionInvokedFromPool;
	}
	
	public void SetActionInvokedFromPool(bool flag) {
		flagActionInvokedFromPool = flag;
	}

	public bool IsPoolCharacter() {
		return flagPoolCharacter;
	}
	
	public bool IsInPool() {
		// Looks the char up by first name in the pool matching its faction. A neutral char
		// (faction 2) is never looked up, so it always returns false.
		Char chr = null;
		if (IsAlly()) chr = mReg.allyPool.GetCharByName(GetFirstName());
		if (IsEnemy()) chr = mReg.enemyPool.GetCharByName(GetFirstName());
		return chr != null;
	}
	
	public void SetPoolCharacter(bool flagPoolCharacter) {
		this.flagPoolCharacter = flagPoolCharacter;
	}
	
	public bool HasFinishedTurn() {
		return flagHasFinishedTurn;
	}
	
	public void SetFinishedTurn(bool b) {
		this.flagHasFinishedTurn = b;
		// The flag is already stored before this check, so turn state stays correct for chars
		// without sprites.
		if (goCharacter == null) {
			return;
		}
		
		if(b) {
			SetFrameSequenceInactive();
		} else {
			SetFrameSequenceActive();
		}
	}
	
	public void SetCharBlockedForThisTurn() {
		// Only the flag changes here; the displayed animation is left as it is.
		this.flagHasFinishedTurn = true; // never reactivate this char anymore for this turn
	}
	
	
	/**
	 * Is a unique name, ment to identify a character.
	 * If any Char appears two times (ally and enemy), it would screw the selection mode
	 */
	public string GetFirstName() {
		return firstName;
	}
	
	public void SetFirstName(string name) {
		firstName = name;
		// Registers the name with NameDB under the current gender, which is why gender must be set
		// first.
		NameDB.LockUniqueName(GetGender(), name);
	}
	
	public string GetClassName() {
		return className;
	}
	
	public byte GetWpnTypeEquipped() {
		return equipment[0].type;
	}
	
	public byte GetArmorTypeEquipped() {
		return equipment[1].type;
	}
	
	public byte GetWpnCatalogId() {
		return wpnCatalogId;
	}
	
	public byte[] GetWpnCatalog() {
		return Item.CATALOG[wpnCatalogId];
	}
	
	public byte GetArmorCatalogId() {
		return armorCatalogId;
	}
	
	public byte[] GetArmorCatalog() {
		return Item.CATALOG[armorCatalogId];
	}
	
	private void SetLvl(int l) {
		lvl = l;
	}
	
	public int GetLvl() {
		return lvl;
	}

	public void SetExp(int e) {
		// At or above the maximum level, experience is pinned to 0 whatever value is passed. Below
		// it, negative input is clamped to 0.
		if (lvl >= mReg.cfg.CHAR_MAX_LVL) {
			exp = 0;
			return;
		}

		if (e < 0) {
			exp = 0;
		} else {
			exp = e;
		}
	}

	public string CanBeTrained() {
		string trainingNotPossibleReason = string.Empty;
		
		// Checks run in order and the first failing rule's message is returned; an empty string
		// means training is allowed.
		if (!IsAlly()) {
			trainingNotPossibleReason = "You can train Ally characters only.";
			return trainingNotPossibleReason;
		}
		
		if (!mReg.cmps.IsCampScenario(mReg.sm.GetScenId())) {
			trainingNotPossibleReason = "Training can be done in the Ally camp only.";
			return trainingNotPossibleReason;
		}
		
		if (GetLvl() >= mReg.cfg.CHAR_MAX_LVL) {
			trainingNotPossibleReason = "Maximum level reached.";
			return trainingNotPossibleReason;
		}

		// Introduce progression cap, depending on the training level of
		// similar (already existing) characters in the Ally Pool.
		int grotesqueAllyLvl = GetLvl(); 
		// The highest-level pool char with the same weapon and armor catalog sets the cap. If none
		// is found, the cap equals the char's own level, so the check below blocks training.
		chrTrainer = mReg.allyPool.GetMaxLvlChr(GetWpnCatalogId(), GetArmorCatalogId());
		if (chrTrainer != null) {
			grotesqueAllyLvl = chrTrainer.GetLvl();
		}

		// The cap is exclusive. For example, a Lv.3 char whose best matching pool char is Lv.5 may
		// train, but a Lv.5 char may not.
		if (GetLvl() >= grotesqueAllyLvl) {
			trainingNotPossibleReason = "Training is limited to the level of your highest-level character with the same weapon and armor type (currently Lv." + grotesqueAllyLvl + ").";
			return trainingNotPossibleReason;
		}
	
		return string.Empty;
	}

	public Char GetTrainer() {
		return chrTrainer;
	}
	
	/// <summary>
	/// Gold is static, so a single purse is shared by every Char instance.
	/// </summary>
	public static int GetGold() {
		return gold;
	}

	public static void SetGold(int amount) {
		gold = amount;
		
		// SetGold and IncGold clamp the total at 0; AddGold below performs no clamping.
		if (gold < 0) {
			gold = 0;
		}
	}
		
	public static void IncGold(int amount) {
		gold += amount;
		
		if (gold < 0) {
			gold = 0;
		}
	}
	
	public static void AddGold(int amount) {
		gold += amount;
	}
	
	public int GetExp() {
		return exp;
	}
	
	public int GetExpTotal() {
		// Each finished level counts as a flat 100 exp. For example, lvl 3 with 40 exp gives 40 +
		// 100*2 = 240.
		return exp + 100 * (lvl - 1);
	}

	/** Experience needed to reach the next level.
	 * 
	 * @return
	 */
	public int GetExpForNextLvl() {
		return 100;
	}
	
	public void ForceLvlUp(int newLvl) {
		// The passive-skill delta is computed and applied before the level comparison, so it is
		// added even when newLvl is not above the current level.
		Attributes delta = SPMFactory.GetPassiveSkillAttribDelta(this, newLvl, false);
		ApplyAttributeChanges(delta, 1);

		int lvlDelta = newLvl - GetLvl();
		if (lvlDelta <= 0) {
			return;
		}
		
		SetLvl(GetLvl() + lvlDelta);
		
		// The class template's per-level gains are multiplied by the level difference. For
		// example, going from Lv.2 to Lv.5 gives lvlDelta 3, and each template stat is added three
		// times.
		Attributes template = CharFactory.GetClassTemplate(mReg, templateId).lvlUpAttributes;
		ApplyAttributeChanges(template, lvlDelta);
	}

	/**
	 * Does the char have enough exp to lvl up? 
	 * 
	 * @return
	 */
	public bool CheckLvlUp() {
		if(exp >= GetExpForNextLvl()) {
			return true;
		}
		return false;
	}

	/**
	 * Lvl up and personal evolution of skills 
	 */
	public void DoLvlUp(bool flagPaint) {
		if (!CheckLvlUp()) {
			return;
		}
		
		// The level is raised before the exp update because SetExp zeroes exp once the new level
		// reaches CHAR_MAX_LVL.
		SetLvl(GetLvl() + 1);  // 1st level-up: mLvl = 1, 2nd level-up: mLvl = 2 .. etc.
		
		// Leftover exp carries over, and only one level is gained per call. For example, 130 exp
		// raises the level once and leaves 30.
		SetExp(GetExp() % GetExpForNextLvl());
		
		// Passive skill gains for the new level are applied first, then the class template's
		// one-level gains, then the focus update.
		Attributes delta1 = SPMFactory.GetPassiveSkillAttribDelta(this, GetLvl(), true);
		ApplyAttributeChanges(delta1, 1);
		
		Attributes delta2 = CharFactory.GetClassTemplate(mReg, templateId).lvlUpAttributes;
		ApplyAttributeChanges(delta2, 1);	
		
		Focus.LvlUpFocusUpdate(this);
	}
	
	public void ApplyAttributeChanges(Attributes attribDelta, int lvlDelta) {
		// Every listed stat is increased by the delta times lvlDelta. HP and SP themselves are not
		// touched, only their maxima.
		SetHPMax(GetHPMax() + attribDelta.GetHPMax() * lvlDelta);
		SetSPMax(GetSPMax() + attribDelta.GetSPMax() * lvlDelta);
		SetAtk(GetAtk() + attribDelta.GetAtk() * lvlDelta);
		SetPow(GetPow() + attribDelta.GetPow() * lvlDelta);
		SetDefPhy(GetDefPhy() + attribDelta.GetDefPhy() * lvlDelta);
		SetDefMag(GetDefMag() + attribDelta.GetDefMag() * lvlDelta);
		SetDefBow(GetDefBow() + attribDelta.GetDefBow() * lvlDelta);
		SetCritChance(GetCritChance() + attribDelta.GetCritChance() * lvlDelta);
		SetMovRange(GetMovRange() + attribDelta.GetMovRange() * lvlDelta);
		SetHPRegen(GetHPRegen() + attribDelta.GetHPRegen() * lvlDelta);
	}
	
	public byte GetFocussedAttrib() {
		return focussedAttrib;
	}
	
	public void SetFocussedAttrib(byte focussedAttrib) {
		this.focussedAttrib = focussedAttrib;
	}
	
	public byte GetClassId() {
		return classId;
	}
	
	public int GetClassOrder() {
		// Returns the same class id as GetClassId, widened to int for ordering.
		return classId;
	}
	
	public int GetTemplateId() {
		return templateId;
	}

	public void SetSPMUsed(SPM spm) {
		spmUsed = spm;
		if (spm == null) {
			mReg.game.SetTextUsedSPM(string.Empty);
		} else {
			mReg.game.SetTextUsedSPM(spm.GetName());
		}
	}
	
	public SPM GetSPMUsed() {
		return spmUsed;
	}
	
	public SPMMiniList GetSPMMiniList() {
		return spmMiniList;
	}
	
	public int GetSPMAvailable() {
		int cnt = 0;
		FlexList l = GetSPMMiniList();
		// Counts every skill whose level requirement is met, regardless of current SP.
		for (int i=0,len1=l.Count;i<len1;i++) {
			SPMMini mini = (SPMMini)l[i];
			if (GetLvl() >= mini.reqLvl) {
				cnt++;
			}
		}
		return cnt;
	}
	
	/**
	 * Is there any SPMMini that is unlocked and has sufficient SP?
	 */
	public bool CanUseSPM() {
		FlexList l = GetSPMMiniList();
		for (int i=0,len1=l.Count;i<len1;i++) {
			SPMMini mini = (SPMMini)l[i];
			// Succeeds on the first skill that is unlocked and whose SP cost fits the char's
			// current SP.
			if (GetLvl() >= mini.reqLvl && mini.GetSP() <= GetSP()) {
				return true;
			}
		}
		return false;
	}
	
	public bool CanUseSPM(int spmId) {
		FlexList l = GetSPMMiniList();
		for (int i=0,len1=l.Count;i<len1;i++) {
			SPMMini mini = (SPMMini)l[i];
			// The first entry with a matching id decides the result; any later entry with the same
			// id is never checked.
			if (mini.spmId == spmId) {
				if (GetLvl() >= mini.reqLvl && mini.GetSP() <= GetSP()) {
					return true;
				} else {
					return false;
				}
			}
		}
		return false;
	}
	
	/**
	 * Is there any SPMMini applicable to targetType that is unlocked and has sufficient SP?
	 * For example in order to decide which targets to mark as within AI Attack Range.
	 */
	public bool CanUseSPMForTargetType(int targetType) {
        FlexList l = GetSPMMiniList();
        for (int i = 0, len = l.Count; i < len; i++) {
            SPMMini mini = (SPMMini)l[i];
            SPM spm = mini.GetSPM();
            // Unlike the SPMMini-based checks above, these two compare the SPM's own SP cost.
            if (spm.GetTargetType() == targetType && GetLvl() >= mini.reqLvl && spm.GetSP() <= GetSP()) {
                return true;
            }
        }
        return false;
    }

    public bool CanUseSPMForRange0() {
        FlexList l = GetSPMMiniList();
        for (int i = 0, len = l.Count; i < len; i++) {
            SPMMini mini = (SPMMini)l[i];
            SPM spm = mini.GetSPM();
            if (spm.GetRangeType() == 0 && GetLvl() >= mini.reqLvl && spm.GetSP() <= GetSP()) {
                return true;
            }
        }
        return false;
    }

	public void AddHP(int amount) {
		SetHP(GetHP() + amount);
	}

	public override void SetHP(int amount) {
		try {
			// The base class stores the value; the rest only updates the on-screen label. Any
			// exception in the label update is swallowed and logged.
			base.SetHP(amount);
			
			if (fontHP == null) {
				return; // occurs if char hasn't been allocated to a specific tile yet. This is the case if called externally, see: BattleHistoryScene
			}
			fontHP.SetText(GetHP() + string.Empty);
			
			// Worked example: if GetHPPercent returns 50, it is not below 33 but is below 70, so
			// material 3 is used.
			if (GetHPPercent() < HP_LOW_ALERT_PER_CENT) {
				fontHP.SetColorMaterial(2);
			} else if (GetHPPercent() < HP_WOUNDED_PER_CENT) {
				fontHP.SetColorMaterial(3);
			} else {
				fontHP.SetColorMaterial(0);
			}
			
			SetHPPosition();
			
		} catch {
			if (GameConfiguration.IS_LOG_ON) Debug.Log("Exception Char.SetHP");
		}
	}
	
	private void SetHPPosition() {
		// Centers the label under the sprite. For example, with sprite width 1.0 and text width
		// 0.4 the x offset is 0.6/2.1 ≈ 0.29, and y sits 5% of the width below the sprite origin.
		fontHPPosition.Set(goCharacter.transform.position.x + (goCharacter.GetWidth() - fontHP.GetTextWidthInWorldSpace()) / 2.1F, goCharacter.transform.position.y - goCharacter.GetWidth() * 0.05F, 0F);
		fontHP.transform.position = fontHPPosition;
	}
	
	public int GetTurnsStillKnockedOut() {
		return turnsStillKnockedOut;
	}

	public void SetTurnsStillKnockedOut(int turns) {
		turnsStillKnockedOut = turns;
	}
	
	public int GetAtkType() {
		return atkType;
	}
	
	public string GetAtkTypeText() {
		switch(GetAtkType()) {
			case ATK_TYPE_HOLY: return "Holy";
			case ATK_TYPE_MAGICAL: return "Mag";
			case ATK_TYPE_BOW: return "Bow";
			case ATK_TYPE_PHYSICAL: return "Phy";
			default: return "??";
		}
	}
	
	public void SetAtkType(int atkType) {
		this.atkType = atkType;
	}
	
	public void SetRangeType(int type) {
		rangeType = type;
	}
	
	public int GetRangeType() {
		return rangeType;
	}
	
	public bool IsHidden() {
		return flagHidden;
	}
	
	public void SetHidden(bool b) {
		// The flag is always stored. Visually, the character sprite is hidden while its class
		// marker, if any, is shown, and the reverse when unhiding.
		flagHidden = b;

		if(goCharacter != null) {
			goCharacter.SetInvisible(b);
			if (goHidden != null) {
				goHidden.SetInvisible(!b);
			}
		}
	}
	
	public int GetEliteLvl() {
		return eliteLvl;
	}
	
	public int GetDamageAttrib() {
		// Checked in priority order: priest and summoner always use ATK, staff wielders use POW,
		// and unarmed chars use POW only when it is strictly greater than ATK (e.g. POW 12 vs ATK
		// 10). Everything else uses ATK.
		if (classId == GameConfiguration.CLASS_PRIEST || classId == GameConfiguration.CLASS_SUMMONER) {
			return Attributes.ATK;
		} else if (GetWpnCatalogId() == Item.CATALOG_ID_STAFFS) {
			return Attributes.POW;
		} else if (GetWpnCatalogId() == Item.CATALOG_ID_NONE && GetPow() > GetAtk()) {
			return Attributes.POW;
		} else {
			return Attributes.ATK;
		}
	}
	
	public int CalcTrainingFee() {
		// Step 1: Amount of training needed 
		int fee = (GetExpForNextLvl() - GetExp()) * 5/10;

		// Step 2: could be an increase, (if old HireFee was bad compared to attributes)
		// or decrease, if a good character's HireFee was random-low (is needed very much)
		if (GetHireFee() <= 25) {
			 // Low hire fees (25 or less) halve the fee and high ones (200 or more) raise it by a
			 // fifth, so 30 becomes 15 or 36.
			 fee /= 2;
		} else if (GetHireFee() >= 200) {
			 fee = fee * 6/5;
		}

		// Step 3: Buff for higher lvls. Attrib bonus > Fee increase on large training periods
		fee += fee / 15 * (GetLvl() - 1); // = 6.7%

		// The fee never drops below 1, even when exp is already at or past the threshold.
		return Mathf.Max(1, fee);
	}

	/**
	 * The char is visually positioned at <<pos>>
	 * It's activated on the actual tileGrid <<tileGrid>>
	 */
	public void Activate(TileGrid tileGrid, Coord pos) {
		try { // Due to cut-scenes.
			if (goCharacter == null) {
				// Sprites are built lazily here for chars constructed without game objects. Any
				// failure in placement is swallowed and only logged.
				CreateGameObjects(filename);
			}
			SetXY(pos.GetX(), pos.GetY());
			goCharacter.SetTileGrid(tileGrid);
			SetActive(true);

		} catch {
			if (GameConfiguration.IS_LOG_ON) Debug.Log("Exception Char.Activate");
		}
	}
	
	/**
	 * Is used for quick repositioning, not movements
	 */
	public void SetXY(int x, int y) {		
		// Without sprites nothing is positioned, since position is held only by goCharacter.
		if (goCharacter != null) {
		    goCharacter.SetXY(x, y);		
        }
	}
	
	public void MoveTo(int x, int y, float speed) {
		// In hurry-up mode the char snaps straight to the target instead of animating.
		if(mReg.game.IsHurryUp()) {
			goCharacter.SetXY(x, y);
		} else {
			goCharacter.MoveToXY(x, y, speed);
		}			
	}
	
	/**
	 * Moves on the map using a path finding algo
	 */
	public void MoveTo(Coord moveToPos, float speed, CoordList walkableTiles) {
		if(mReg.game.IsHurryUp()) {
			goCharacter.SetXY(moveToPos.GetX(), moveToPos.GetY());

			// The purpose of this SetXY assignment is to set elevation immediately after MoveTo. This is important to
			// get elevation right from the off, when moving diagonally over boarders in/out plateaux. 
		} else {
		    // Outside hurry-up mode, an unwalkable target or a missing path leaves the char where
		    // it is without reporting anything.
		    if (!mReg.tileGrid.IsWalkable(moveToPos.GetX(), moveToPos.GetY())) {
		        return;
		    }
			CoordList wp = walkableTiles.GetWalkingPath(GetXY(), moveToPos, -1);
			if (wp == null) {
				return;
			}
			goCharacter.MoveAlongPath(wp, speed);
		}	
	}
	
	public void HalfStepTo(int x, int y) {
		goCharacter.HalfStepTo(x, y);
	}
	
	/// <summary>
	/// Position is read from the sprite, so this and the distance and range methods below need the
	/// game objects to exist.
	/// </summary>
	public int GetX() {
		return goCharacter.GetX();
	}
	
	public int GetY() {
		return goCharacter.GetY();
	}
	
	public Coord GetXY() {
		return goCharacter.GetXY();
	}
	
	public bool IsInMovRange(Coord position) {
		// Inclusive: a tile exactly GetMovRange() away is still in range.
		if(GetDistance(position) > GetMovRange()) {
			return false;
		}
		return true;
	}
	
	public int GetDistance(Coord position) {
		return goCharacter.GetXY().GetDistance(position);
	}
	
	public int GetDistance(Char chr) {
		return GetDistance(chr.GetXY());
	}
	
	public bool IsInAttackRange(Coord position) {
		// Attack reach is decided by ActRng using the char's stored range type.
		return ActRng.IsInRange(GetXY(), position, rangeType); 
	}
	
	public bool IsInAttackRange(Char chr) {
		return ActRng.IsInRange(GetXY(), chr.GetXY(), rangeType); 
	}

	public void ResetAI () {
		// Only the path and target are cleared; role, action type and courier target keep their
		// values.
		ai_walkingPath = null;
		ai_posTarget = null;
	}
	
	public int GetAIRole() {
		return ai_role;
	}
	
	public void SetAIRole(int value) {
		ai_role = value;
	}
	
	public int GetAIActionType() {
		return ai_actionType;
	}
	
	public void SetAIActionType(int type) {
		ai_actionType = type;
	}
	
	public CoordList GetAIWalkingPath() {
		return ai_walkingPath;
	}
	
	public void SetAIWalkingPath(CoordList wp) {
		ai_walkingPath = wp;
	}
	
	public Coord GetAIPosTarget() {
		return ai_posTarget;
	}

	public void SetAIPosTarget(Coord pos) {
		ai_posTarget = pos;
	}
	
	public int GetAIVictimtHpAfterSimulatedAttack() {
		return ai_victimHpAfterSimulatedAttack;
	}
	
	public void SetAIVictimHpAfterSimulatedAttack(int value) {
		ai_victimHpAfterSimulatedAttack = value;
	}

	public Coord GetAICourierTarget() {
		return ai_courierTarget;
	}

	public void SetAICourierTarget(Coord ai_courierTarget) {
		this.ai_courierTarget = ai_courierTarget;
	}

	public void ExecutePendingMoveImmediately() {
		goCharacter.ExecuteActiveMovementImmediately();
	}
	
	public bool IsBusy() {
		return goCharacter.IsBusy();
	}
	
	public void SetActive(bool flag) {
		 try {	
		     // Without sprites, nothing is toggled.
		     if (goCharacter == null) {
		         return;
		     }
		     goCharacter.gameObject.SetActive(flag);
		 } catch {
		    if (GameConfiguration.IS_LOG_ON) Debug.Log("Exception Char.SetActive");
		 }
	}
	
	public void Discard () {
		// Each visual object is destroyed in its own try block, so a failure on one does not stop
		// the others from being destroyed.
		if(goCharacter != null) {
			try {	
				goCharacter.Destroy();
			} catch {
			    if (GameConfiguration.IS_LOG_ON) Debug.Log("Exception Char.Discard goCharacter");
			}
		}
		if(goFlag != null) {
			try {	
				goFlag.Destroy();
			} catch {
			    if (GameConfiguration.IS_LOG_ON) Debug.Log("Exception Char.Discard goFlag");
			}
		}
		if(fontHP != null) {
			try {	
				fontHP.Destroy();
			} catch {
			    if (GameConfiguration.IS_LOG_ON) Debug.Log("Exception Char.Discard fontHP");
			}
		}
		if(goEliteMark != null) {
			try {	
				goEliteMark.Destroy();
			} catch {
			    if (GameConfiguration.IS_LOG_ON) Debug.Log("Exception Char.Discard goEliteMark");
			}
		}
		if(goHidden != null) {
			try {	
				goHidden.Destroy();
			} catch {
			    if (GameConfiguration.IS_LOG_ON) Debug.Log("Exception Char.Discard goHidden");
			}
		}
	}
}


/// <summary>
/// Plain data record describing one character class template: its ids, name, race, gender, image
/// name, range type, hire fee and a default frame sequence speed.
/// </summary>
public class CharClassSpecification {
	
	public byte classId;
	public byte templateId;
	
	public string className;

	public byte race;
	public byte gender;

	public string classImageName;
	public int rangeType;
	public int hireFee;

	public int frameSequenceSpeed = 550;
}

public class CharConstants {
	
	/// <summary>
	/// Index 0 is empty so that the RACE_* codes below (1 to 5) index their matching names
	/// directly, e.g. RACE_UNDEAD = 2 gives "UNDEAD".
	/// </summary>
	public static string[] RACE = { string.Empty, "HUMAN", "UNDEAD", "ANIMAL", "MONSTER", "GRIMLOG" };
	
	public const int ATK_TYPE_PHYSICAL	= 1;
	public const int ATK_TYPE_MAGICAL	= 2;
	public const int ATK_TYPE_BOW		= 3;
	public const int ATK_TYPE_HOLY		= 4;
	
	/// <summary>
	/// Values stored in a Char's AI role; AI_ROLE_HUNTER is the default for new chars.
	/// </summary>
	public const int AI_ROLE_DEFENDER	= 1;	// component standing on an important spot and wanting to defend it from intruders
	public const int AI_ROLE_HUNTER		= 2;	// component keen on attacking, but not standing on an important spot.
	public const int AI_ROLE_PEACEFUL	= 3;	// joins war agains enemy but without attacking
	public const int AI_ROLE_COURIER	= 4;

	public const int RACE_HUMAN = 1;
	public const int RACE_UNDEAD = 2;
	public const int RACE_ANIMAL = 3;
	public const int RACE_MONSTER = 4;
	public const int RACE_GRIMLOG = 5;

	/// <summary>
	/// Gender codes; Char passes its gender to NameDB when choosing and locking names.
	/// </summary>
	public const int MALE = 0;
	public const int FEMALE = 1;
}

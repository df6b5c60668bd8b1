using System;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Command queue.
/// Operates independently of game frames.
/// </summary>
public class CommandQueue
{
	/// <summary>
	/// The queue stays sorted by priority bucket (type / 100), lowest bucket at the head, and keeps
	/// arrival order within a bucket. Only QueueCommand inserts and only ProcessCommands removes.
	/// </summary>
	private SystemRegistry mReg;
	private GameService game;
	private FlexList queue;

	// Time stamp for starting the execution of the next command
	private long timerNextCommand;
	// Stopwatch object
	private Stopwatch stopWatch;

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="reg">The system registry.</param>
	public CommandQueue(SystemRegistry reg) {
		// The stopwatch starts here and is never reset. timerNextCommand is compared with its
		// elapsed time and starts at 0, so the first command is not delayed.
		mReg = reg;
		game = mReg.game;
		queue = new FlexList();
		stopWatch = new Stopwatch();
		stopWatch.Start();	
	}
	
	/// <summary>
	/// Start attack animation of unit
	/// </summary>
	/// <param name="chr">chr is the unit.</param>
	/// <param name="dest">dest is the target position.</param>
	public void StartFrameSequenceAttack(Char chr, Coord dest) {
		// Same handler as StartFrameSequenceAttackHigh. This one waits in bucket 2 (type 293)
		// instead of bucket 1.
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_START_FRAME_SEQUENCE_ATTACK;
		cr.object1 = chr;
		cr.object2 = dest;
		QueueCommand(cr);
	}

	/// <summary>
	/// Starts the dialog box
	/// </summary>
	/// <param name="dialog">Dialog.</param>
	public void ActionTalk(String[,] dialog) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_ACTION_TALK;
		cr.object1 = dialog;
		QueueCommand(cr);
	}

	/// <summary>
	/// Start attack animation of unit
	/// </summary>
	/// <param name="chr">chr is the unit.</param>
	/// <param name="dest">dest is the target position.</param>
	public void StartFrameSequenceAttackHigh(Char chr, Coord dest) {
		// Type 100 is bucket 1, so this runs ahead of every queued bucket-2 command, including
		// moves that are already waiting.
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_START_FRAME_SEQUENCE_ATTACK_HIGH;
		cr.object1 = chr;
		cr.object2 = dest;
		QueueCommand(cr);
	}

	/// <summary>
	/// Start the death animation of a unit
	/// </summary>
	/// <param name="chr">chr is the unit.</param>
	public void SetFrameSequenceDeath(Char chr) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_SET_FRAME_SEQUENCE_DEATH;
		cr.object1 = chr;
		// With flagParallel set, ProcessCommands runs the next queued command in the same call if
		// it is also in bucket 2, so the death animation starts together with whatever follows it.
		cr.flagParallel = true;
		QueueCommand(cr);
	}
	
	/// <summary>
	/// Remove a unit from the battle field
	/// </summary>
	/// <param name="chr">chr is the unit.</param>
	public void RemoveFromBattlefield(Char chr) {
		CommandRecord cr = new CommandRecord();
		// Bucket 8: this runs only after every bucket 2 to 7 command that is pending when it comes
		// up, such as HP changes and effects.
		cr.type = CommandRecord.CT_REMOVE_CHAR_FROM_BATTLEFIELD;
		cr.object1 = chr;
		QueueCommand(cr);
	}
	
	/// <summary>
	/// Delay of the next command.
	/// </summary>
	/// <param name="milliseconds">Amount of milliseconds to delay.</param>
	public void DelayNextCommand(long milliseconds) {
		// The delay is global. Once it executes, it holds back every command of any bucket until
		// it elapses.
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_DELAY_NEXT_COMMAND;
		cr.longValue = milliseconds;
		QueueCommand(cr);
	}
	
	/// <summary>
	/// Calculates the AI char action for a specific faction.
	/// </summary>
	/// <param name="faction">Faction.</param>
	public void CalculateAICharAction(int faction) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_CALCULATE_AI_CHAR_ACTION;
		cr.value = faction;
		QueueCommand(cr);
	}

	/// <summary>
	/// Sets the cursor position.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void SetCursorPosition(int x, int y) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_SET_CURSOR_POSITION;
		cr.x = x;
		cr.y = y;
		QueueCommand(cr);
	}

	/// <summary>
	/// Callback called when moved.
	/// </summary>
	/// <param name="chr">Chr.</param>
	public void CallbackMoved(Char chr) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_CB_MOVED;
		cr.object1 = chr;
		QueueCommand(cr);
	}

	/// <summary>
	/// Sets the cursor position low prio.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void SetCursorPositionLowPrio(int x, int y) {
		// Same action as SetCursorPosition. Only the bucket differs (7 here, 8 for the lowest
		// variant), so the cursor moves after the higher-priority work that is already queued.
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_SET_CURSOR_POSITION_LOW;
		cr.x = x;
		cr.y = y;
		QueueCommand(cr);
	}
	
	/// <summary>
	/// Sets the cursor position lowest prio.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void SetCursorPositionLowestPrio(int x, int y) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_SET_CURSOR_POSITION_LOWEST;
		cr.x = x;
		cr.y = y;
		QueueCommand(cr);
	}
	
	/// <summary>
	/// Moves the cursor to the provided position.
	/// </summary>
	/// <param name="dest">Destination.</param>
	public void MoveCursorTo(Coord dest) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_MOVE_CURSOR_TO;
		cr.coord = dest;
		QueueCommand(cr);
	}
	
	/// <summary>
	/// Moves the cursor to the provided coordinates.
	/// </summary>
	/// <param name="coords">Coordinates.</param>
	public void MoveCursorTo(CoordList coords) {
		// Queues one CT_MOVE_CURSOR_TO per coordinate, all in bucket 2, so they run in list order.
		// An empty list queues nothing.
		System.Collections.IEnumerator iter = coords.GetEnumerator();
		while (iter.MoveNext()) {
			MoveCursorTo((Coord)iter.Current);
		}
	}
	
	/// <summary>
	/// Scrolls the cursor to the provided position.
	/// </summary>
	/// <param name="dest">Destination.</param>
	public void ScrollCursorTo(Coord dest) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_SCROLL_CURSOR_TO;
		cr.coord = dest;
		QueueCommand(cr);
	}

	/// <summary>
	/// Move a char to a position
	/// </summary>
	/// <param name="chr">the character</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="speed">Speed</param>
	public void MoveTo(Char chr, int x, int y, float speed) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_MOVE_TO;
		cr.object1 = chr;
		cr.x = x;
		cr.y = y;
		cr.floatValue = speed;
		QueueCommand(cr);
	}
	
	/// <summary>
	/// Moves with a char along a walking path.
	/// </summary>
	/// <param name="chr">Character</param>
	/// <param name="dest">Destination</param>
	/// <param name="speed">Speed</param>
	/// <param name="walkableTiles">List of walkable tiles</param>
	public void MoveToXY(Char chr, Coord dest, float speed, CoordList walkableTiles) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_MOVE_TO_XY;
		cr.object1 = chr;
		cr.object2 = dest;
		cr.floatValue = speed;
		cr.object3 = walkableTiles;
		QueueCommand(cr);
	}

	/// <summary>
	/// Do a half step (1 tile) toward the provided x and y coordinates.
	/// </summary>
	/// <param name="chr">Character.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void HalfStep(Char chr, int x, int y) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_HALF_STEP_TO;
		cr.object1 = chr;
		cr.x = x;
		cr.y = y;
		QueueCommand(cr);
	}

	/// <summary>
	/// Move a unit along a path
	/// </summary>
	/// <param name="chr">the unit</param>
	/// <param name="coords">the path</param>
	public void MoveTo(Char chr, CoordList coords) {
		// Queues one CT_MOVE_TO per tile at the configured move speed. Same-bucket records keep
		// insertion order, so the path is walked in list order. An empty path queues nothing.
		System.Collections.IEnumerator iter = coords.GetEnumerator();
		while (iter.MoveNext()) {
			Coord coord = (Coord) iter.Current;
			MoveTo(chr, coord.GetX(), coord.GetY(), GameConfiguration.CHAR_MOVE_SPEED);
		}
	}

	/// <summary>
	/// Attack a unit.
	/// </summary>
	/// <param name="chrAttacker">attacker</param>
	/// <param name="chrDefender">defender</param>
	/// <param name="baseDamage">base damage</param>
	/// <param name="atkType">attack type</param>
	/// <param name="effectId">effect id</param>
	/// <param name="flagPlaySound">play sound flag</param>
	/// <param name="flagCounterPossible">possible counter attack</param>
	/// <param name="flagCriticalPossible">possible critical attack</param>
	/// <param name="flagSPMAttack">Attack of an SPM</param>
	public void Attack(Char chrAttacker, Char chrDefender, int baseDamage, int atkType, int effectId, bool flagPlaySound, bool flagCounterPossible, bool flagCriticalPossible, bool flagSPMAttack) {
		// Packing: baseDamage goes in value, atkType in x, effectId in y, and the three flags in
		// flag, flag2 and flag3. The CT_ATTACK handler reads them back in this order.
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_ATTACK;
		cr.object1 = chrAttacker;
		cr.object2 = chrDefender;
		cr.value = baseDamage;
		cr.x = atkType;
		cr.y = effectId;
		cr.flagSound = flagPlaySound;
		cr.flag = flagCounterPossible;
		cr.flag2 = flagCriticalPossible;
		cr.flag3 = flagSPMAttack;
		QueueCommand(cr);
	}
	
	/// <summary>
	/// Executes a special move.
	/// </summary>
	/// <param name="spm">Spm.</param>
	/// <param name="actor">Actor.</param>
	/// <param name="posTarget">Position target.</param>
	public void ExecuteSPM(SPM spm, Char actor, Coord posTarget) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_SPM_EXECUTE;
		cr.spm = spm;
		cr.object1 = actor;
		cr.coord = posTarget;
		QueueCommand(cr);
	}

	/// <summary>
	/// Sets an ally as the current character in the enumerator
	/// </summary>
	/// <param name="chr">the character</param>
	public void SetEnumeratorAlly(Char chr) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_SET_ENUMERATOR_ALLY;
		cr.object1 = chr;
		QueueCommand(cr);
	}

	#region Effect
	
	/// <summary>
	/// Add effect to playfield.
	/// </summary>
	/// <param name="effectId">Effect identifier.</param>
	/// <param name="flagPlaySound">Flag play sound.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="param1">Parameter 1.</param>
	/// <param name="param2">Parameter 2.</param>
	/// <param name="param3">Parameter 3.</param>
	/// <param name="flagParallel">Flag parallel.</param>
	public void AddEffect(int effectId, bool flagPlaySound, int x, int y, System.Object param1 = null, System.Object param2 = null, System.Object param3 = null, bool flagParallel = false) {
		// The four AddEffect variants differ only in type, which puts them in bucket 2, 4, 5 or 7.
		// ExecuteCommand handles all four identically.
		CommandRecord cr = new CommandRecord();
		cr.flagParallel = flagParallel;
		cr.type = CommandRecord.CT_ADD_EFFECT;
		cr.value = effectId;
		cr.flagSound = flagPlaySound;
		cr.x = x;
		cr.y = y;
		cr.object1 = param1;
		cr.object2 = param2;
		cr.object3 = param3;
		
		QueueCommand(cr);
	}
	
	/// <summary>
	/// Add effect to playfield with CT_ADD_EFFECT_LOW_PRIO priority.
	/// </summary>
	/// <see cref="AddEffect()"/>
	public void AddEffectLowPrio(int effectId, bool flagPlaySound, int x, int y, System.Object param1 = null, System.Object param2 = null, System.Object param3 = null, bool flagParallel = false) {
		CommandRecord cr = new CommandRecord();
		cr.flagParallel = flagParallel;
		cr.type = CommandRecord.CT_ADD_EFFECT_LOW_PRIO;
		cr.value = effectId;
		cr.flagSound = flagPlaySound;
		cr.x = x;
		cr.y = y;
		cr.object1 = param1;
		cr.object2 = param2;
		cr.object3 = param3;
		
		QueueCommand(cr);
	}

	/// <summary>
	/// Add effect to playfield with CT_ADD_EFFECT_LOWER_PRIO priority.
	/// </summary>
	/// <see cref="AddEffect()"/>
	public void AddEffectLowerPrio(int effectId, bool flagPlaySound, int x, int y, System.Object param1 = null, System.Object param2 = null, System.Object param3 = null, bool flagParallel = false) {
		CommandRecord cr = new CommandRecord();
		cr.flagParallel = flagParallel;
		cr.type = CommandRecord.CT_ADD_EFFECT_LOWER_PRIO;
		cr.value = effectId;
		cr.flagSound = flagPlaySound;
		cr.x = x;
		cr.y = y;
		cr.object1 = param1;
		cr.object2 = param2;
		cr.object3 = param3;
		
		QueueCommand(cr);
	}

	/// <summary>
	/// Add effect to playfield with CT_ADD_EFFECT_LOWEST_PRIO priority.
	/// </summary>
	/// <see cref="AddEffect()"/>
	public void AddEffectLowestPrio(int effectId, bool flagPlaySound, int x, int y, System.Object param1 = null, System.Object param2 = null, System.Object param3 = null, bool flagParallel = false) {
		CommandRecord cr = new CommandRecord();
		cr.flagParallel = flagParallel;
		cr.type = CommandRecord.CT_ADD_EFFECT_LOWEST_PRIO;
		cr.value = effectId;
		cr.flagSound = flagPlaySound;
		cr.x = x;
		cr.y = y;
		cr.object1 = param1;
		cr.object2 = param2;
		cr.object3 = param3;
		
		QueueCommand(cr);
	}
	#endregion

	#region HP
	/// <summary>
	/// Do a hp change
	/// </summary>
	/// <param name="amount">damage</param>
	public void DoHPChange(Char chr, int amount) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_DO_HP_CHANGE;
		cr.object1 = chr;
		cr.value = amount;
		QueueCommand(cr);
	}

	/// <summary>
	/// Do a hp change with low prio
	/// </summary>
	/// <param name="amount">damage</param>
	public void DoHPChangeLowPrio(Char chr, int amount) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_DO_HP_CHANGE_LOW_PRIO;
		cr.object1 = chr;
		cr.value = amount;
		QueueCommand(cr);
	}
	
	/// <summary>
	/// Do a hp change with lowest prio
	/// </summary>
	/// <param name="amount">damage</param>
	public void DoHPChangeLowestPrio(Char chr, int amount) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_DO_HP_CHANGE_LOWEST_PRIO;
		cr.object1 = chr;
		cr.value = amount;
		QueueCommand(cr);
	}
	#endregion

	#region Char
	/// <summary>
	/// Adds a level effect to specific char
	/// </summary>
	/// <param name="chr">the character</param>
	public void AddEffectLvlUp(Char chr) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_ADD_EFFECT_LEVEL_UP;
		// The level check is deferred. The handler calls CheckLvlUp only when this bucket-9 record
		// runs, and adds the effect only if that returns true.
		cr.value = EffectFactory.BAS_LEVEL_UP;
		cr.object1 = chr;
		QueueCommand(cr);
	}

	/// <summary>
	/// Activate an allied unit
	/// </summary>
	/// <param name="name">name of the unit</param>
	/// <param name="x">x-coordinate</param>
	/// <param name="y">y-coordinate</param>
	public void ActivateAlly(String name, int x, int y) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_ACTIVATE_ALLY;
		cr.object1 = name;
		cr.x = x;
		cr.y = y;
		QueueCommand(cr);
	}

	/// <summary>
	/// Force the activation of an ally
	/// </summary>
	/// <param name="chr">the char</param>
	/// <param name="coord">coord</param>
	public void ForceActivateAlly(Char chr, Coord coord) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_FORCE_ACTIVATE_ALLY;
		cr.object1 = chr;
		cr.coord = coord;
		QueueCommand(cr);
	}

	/// <summary>
	/// Add the character to the battle field
	/// </summary>
	/// <param name="classId">class Id</param>
	/// <param name="level">level</param>
	/// <param name="faction">faction</param>
	/// <param name="x">x-coordinate</param>
	/// <param name="y">y-coordinate</param>
	/// <param name="flagKeyChar">flag key character</param>
	/// <param name="flagSummoned">flag summoned</param>
	public void AddCharToBattlefield(int classId, int level, int faction, int x, int y, bool flagKeyChar, bool flagSummoned) {
		// level and faction travel boxed in object1 and object2. The handler unboxes them with
		// (int), which only succeeds for boxed ints.
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_ADD_CHAR_TO_BATTLE;
		cr.value = classId;
		cr.object1 = level;
		cr.object2 = faction;
		cr.x = x;
		cr.y = y;
		cr.flag = flagKeyChar;
		cr.flag2 = flagSummoned;
		QueueCommand(cr);
	}
	#endregion

	#region Action
	/// <summary>
	/// Visualize state selected with CommandQueue
	/// </summary>
	public void VisualizeSelectedMode(Char chr) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_VISUALIZE_SELECTED_MODE;
		cr.object1 = chr;
		QueueCommand(cr);
	}

	/// <summary>
	/// Visualize state moved with CommandQueue
	/// </summary>
	public void VisualizeMovedMode(Char chr) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_VISUALIZE_MOVED_MODE;
		cr.object1 = chr;
		QueueCommand(cr);
	}
	
	/// <summary>
	/// Visualize state normal mode with CommandQueue
	/// </summary>
	public void VisualizeNormalMode() {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_VISUALIZE_NORMAL_MODE;
		QueueCommand(cr);
	}

	/// <summary>
	/// Visualize state attack mode with CommandQueue
	/// </summary>
	public void VisualizeAttackMode(Char chr) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_VISUALIZE_ATTACK_MODE;
		cr.object1 = chr;
		QueueCommand(cr);
	}

	/// <summary>
	/// Visualize state SPM mode with CommandQueue
	/// </summary>
	public void VisualizeSpecialMoveMode(Char chr) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_VISUALIZE_SPECIAL_MOVE_MODE;
		cr.object1 = chr;
		QueueCommand(cr);
	}
	#endregion

	/// <summary>
	/// Decreases the value of sp
	/// </summary>
	/// <param name="chr">the character</param>
	/// <param name="deltaSP">delta sp</param>
	public void DecSP(Char chr, int deltaSP) {
		// deltaSP is subtracted as given. A negative value raises SP, and no clamping happens
		// here.
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_DECREASE_SP;
		cr.object1 = chr;
		cr.value = deltaSP;
		QueueCommand(cr);
	}

	/// <summary>
	/// Resets the flag SPM used
	/// </summary>
	/// <param name="chr">character</param>
	public void ResetSPMUsed(Char chr) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_RESET_SPM_USED;
		cr.object1 = chr;
		QueueCommand(cr);
	}

	/// <summary>
	/// Level up
	/// </summary>
	/// <param name="chr">the character</param>
	public void LvlUp(Char chr) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_LEVEL_UP;
		cr.object1 = chr;
		QueueCommand(cr);
	}

	/// <summary>
	/// Change the positions of two units
	/// </summary>
	/// <param name="chr1">char 1</param>
	/// <param name="chr2">char 2</param>
	public void ChangePositions(Char chr1, Char chr2) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_CHANGE_POSITIONS;
		cr.object1 = chr1;
		cr.object2 = chr2;
		QueueCommand(cr);
	}

	/// <summary>
	/// Set the flag of finishedTurn for a character
	/// </summary>
	/// <param name="chr">character</param>
	/// <param name="flag">flag</param>
	public void SetFinishedTurnChar(Char chr, bool flag) {
		// Bucket 10. Running this record can end the user's turn; see the CT_FINISHED_TURN_CHAR
		// handler.
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_FINISHED_TURN_CHAR;
		cr.object1 = chr;
		cr.flag = flag;
		QueueCommand(cr);
	}

	/// <summary>
	/// Set the hidden flag for a character
	/// </summary>
	/// <param name="chr">character</param>
	/// <param name="flag">flag</param>
	public void SetHidden(Char chr, bool flag) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_HIDDEN_FLAG;
		cr.object1 = chr;
		cr.flag = flag;
		QueueCommand(cr);
	}

	/// <summary>
	/// Set a state as a command
	/// </summary>
	/// <param name="state">the state</param>
	public void SetFSMState(int state) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_SET_FSM_STATE;
		cr.x = state;
		QueueCommand(cr);
	}

	/// <summary>
	/// Calls the action panel in the queue
	/// </summary>
	public void CallActionPanel() {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_CALL_ACTION_PANEL;
		QueueCommand(cr);
	}

	/// <summary>
	/// Cleanup after AI turns
	/// </summary>
	public void EndAITurnsCleanup() {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_END_AI_TURNS_CLEANUP;
		QueueCommand(cr);
	}

	/// <summary>
	/// Do a game event. (Info about a scenario event triggered)
	/// </summary>
	/// <param name="currEvent">Current event</param>
	public void CheckEvent(GameEvent currEvent) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_GAME_EVENT;
		cr.currEvent = currEvent;
		QueueCommand(cr);
	}

	/// <summary>
	/// Executes the AI turn for a faction
	/// </summary>
	/// <param name="factionId">faction id</param>
	public void ExecuteAITurn(int factionId) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_EXECUTE_AI_TURN;
		cr.value = factionId;
		QueueCommand(cr);
	}

	/// <summary>
	/// Actions the call event scenario won.
	/// </summary>
	/// <param name="theEvent">The event.</param>
	public void HandleEventScenarioWon(GameEvent theEvent) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_HANDLE_SCENARIO_WON;
		cr.currEvent = theEvent;
		QueueCommand(cr);
	}

	/// <summary>
	/// Displays the mission failure screen.
	/// </summary>
	/// <param name="missionResultText">Mission result text.</param>
	public void DisplayMissionFailureScreen(string missionResultText) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_DISPLAY_MISSION_FAILURE;
		cr.object1 = missionResultText;
		QueueCommand(cr);
	}
	
	/// <summary>
	/// Sets whether the scenario can be finished.
	/// </summary>
	/// <param name="flag">Flag.</param>
	public void SetCanBeFinished(bool flag) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_SET_SCENARIO_FINISH_FLAG;
		cr.flag = flag;
		QueueCommand(cr);
	}

	/// <summary>
	/// Displays the mission success screen.
	/// </summary>
	/// <param name="missionResultText">Mission result text.</param>
	public void DisplayMissionSuccessScreen(string missionResultText) {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_DISPLAY_MISSION_SUCCESS;
		cr.object1 = missionResultText;
		QueueCommand(cr);
	}

	/// <summary>
	/// Suspends the save mode.
	/// </summary>
	public void SuspendSave() {
		CommandRecord cr = new CommandRecord();
		cr.type = CommandRecord.CT_SUSPEND_SAVE;
		QueueCommand(cr);
	}

	/// <summary>
	/// Walks from the tail toward the head past every entry in a later bucket. It then inserts
	/// right after the first entry whose bucket is the same or earlier; if every entry is later,
	/// the record goes to the front. Example: buckets [1, 2, 2, 8] plus a type 295 (bucket 2) gives
	/// [1, 2, 2, 2, 8], behind the existing bucket-2 entries.
	/// </summary>
	private void QueueCommand(CommandRecord newCr) {
		if (queue.Count == 0) {
			queue.Add(newCr);
		} else {
			// Search for index in queue that has the same part of priority
			for (int i = queue.Count - 1; i >= 0; i--) {
				CommandRecord currCmd = (CommandRecord) queue[i];
				
				if (newCr.HasHigherPriority(currCmd)) {
					// Skip all entries that have a lower priority
					if (i == 0) {
						// Every entry is in a later bucket, so the new record becomes the head.
						queue.Insert(i, newCr);
						break;
					}
					
				} else {
					// Insert after queue
					if (i == queue.Count - 1) {
						queue.Add(newCr);
					} else {
						// Directly after the last entry whose bucket is not later than the new
						// one.
						queue.Insert(i + 1, newCr);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Checks to see if a command type is in the queue pending for execution.
	/// </summary>
	/// <returns><c>true</c>, if command is pending in the queue, <c>false</c> otherwise.</returns>
	/// <param name="type">Command type to check for.</param>
	public bool ExistsPendingCommand(int type) {
		// Matches the exact type, not the bucket. The record being executed has already been
		// removed by ProcessCommands, so it is never found here.
		int max = queue.Count;
		for (int i = 0; i < max; i++) {
			CommandRecord reg = (CommandRecord) queue[i];
			if (reg.type == type) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs at most the head record, plus a chain of same-bucket successors while each record just
	/// run has flagParallel. Returns false only when the queue is empty and neither of the first
	/// two guards applied. Every other path returns true, including those where nothing ran.
	/// </summary>
	public bool ProcessCommands(bool osm, bool hurryUp) {
		// Do not hurry up if in OSM mode
		if (osm && !hurryUp) {
			return true; // Loop OSM
		}

		// While the main update is blocked nothing runs, even with hurryUp.
		if (mReg.game.flagMainUpdateBlocked) {
			return true; // Loop OSM
		}

		if (queue.Count == 0) {
			return false; // Prevent OSM
		}
		
		// hurryUp ignores a pending delay. Example: a 300 ms delay executed at elapsed 5000 holds
		// every command back until elapsed 5300.
		if (!hurryUp && stopWatch.ElapsedMilliseconds < timerNextCommand) {
			return true; // Loop OSM
		}
		

		CommandRecord reg = (CommandRecord) queue.Get(0);
		CommandRecord lastReg = null;
		while (reg != null) {
			lastReg = reg;
			// Removed before execution, so commands queued by this one are inserted into a queue
			// without it, and ExistsPendingCommand does not count it.
			queue.Remove(lastReg);
			try {
				ExecuteCommand(lastReg, hurryUp);
			} catch {
				// A failing command is dropped and processing continues. The exception is logged
				// without details, and only when IS_LOG_ON.
				if (GameConfiguration.IS_LOG_ON) {
					UnityEngine.Debug.Log("Exception CommandQueue.ProcessCommands");
				}
			}
			if (queue.Count > 0) {
				// Read after execution, so a record queued by the command just run can join the
				// chain.
				reg = (CommandRecord) queue.Get(0);
			} else {
				reg = null;
			}
			
			// Chaining needs flagParallel on the record just run and the same bucket on the next
			// head. A parallel record followed by a different bucket ends this call.
			if (lastReg.flagParallel && reg != null && lastReg.HasSamePriority(reg)) {
				// Execute next command together
			} else {
				break;
			}
		}
		return true; // Loop OSM
	}

	private void ExecuteCommand(CommandRecord cr, bool hurryUp) {
		switch (cr.type) {
		case CommandRecord.CT_DELAY_NEXT_COMMAND: 
			if (!hurryUp) {
				// Under hurryUp the delay is discarded, not postponed.
				timerNextCommand = stopWatch.ElapsedMilliseconds + cr.longValue;
			}
			break;
		
		case CommandRecord.CT_CALCULATE_AI_CHAR_ACTION:
			mReg.ee.CalculateAICharAction(cr.value);
			break;
			
		case CommandRecord.CT_ACTION_TALK:
			game.panelQuickInfo.StartDialog((string[,])cr.object1);
			break;
			
		// All three cursor types do the same thing. They differ only in the bucket they wait in
		// (2, 7, 8).
		case CommandRecord.CT_SET_CURSOR_POSITION:
		case CommandRecord.CT_SET_CURSOR_POSITION_LOW:
		case CommandRecord.CT_SET_CURSOR_POSITION_LOWEST:
			game.SetCursorPosition(cr.x, cr.y);
			break;

		case CommandRecord.CT_CB_MOVED:
			mReg.action.CallbackMoved((Char) cr.object1);
			break;
		case CommandRecord.CT_MOVE_CURSOR_TO:
			game.MoveCursorTo(cr.coord);
			break;

		case CommandRecord.CT_SCROLL_CURSOR_TO:
			game.ScrollCursorTo(cr.coord);
			break;	

		case CommandRecord.CT_MOVE_TO_XY: {
			Char chr = (Char)cr.object1;
			chr.MoveTo((Coord)cr.object2, cr.floatValue, (CoordList)cr.object3);
		}
			break;

		case CommandRecord.CT_MOVE_TO: {
			Char chr = (Char) cr.object1;
			chr.MoveTo(cr.x, cr.y, cr.floatValue);
		}
			break;

		case CommandRecord.CT_HALF_STEP_TO: {
			Char chr = (Char) cr.object1;
			chr.HalfStepTo(cr.x, cr.y);
		}
			break;

		case CommandRecord.CT_ATTACK:
			mReg.ce.Attack((Char)cr.object1, (Char)cr.object2, cr.value, cr.x, cr.y, cr.flagSound, cr.flag, cr.flag2, cr.flag3);
			break;

		case CommandRecord.CT_SPM_EXECUTE:
			cr.spm.Execute((Char)cr.object1, cr.coord);
			break;
			
		case CommandRecord.CT_SET_ENUMERATOR_ALLY:
			mReg.charList.SetIteratorAlly((Char) cr.object1);
			break;
		
		//-------- Effect
		case CommandRecord.CT_ADD_EFFECT:
		case CommandRecord.CT_ADD_EFFECT_LOW_PRIO:
		case CommandRecord.CT_ADD_EFFECT_LOWER_PRIO:
		case CommandRecord.CT_ADD_EFFECT_LOWEST_PRIO:
			// e lives in the switch block's shared scope, so the level-up case below assigns the
			// same local.
			Effect e = EffectFactory.Create(mReg, cr.value, cr.flagSound, cr.x, cr.y, cr.object1, cr.object2, cr.object3);
			mReg.effects.Add(e);
			break;
	
		//-------- HP
		case CommandRecord.CT_DO_HP_CHANGE:
		case CommandRecord.CT_DO_HP_CHANGE_LOW_PRIO:
		case CommandRecord.CT_DO_HP_CHANGE_LOWEST_PRIO:
			mReg.ce.DoHPChangeAndRemovalOnDeath((Char) cr.object1, cr.value);
			break;

		//-------- Character
		case CommandRecord.CT_REMOVE_CHAR_FROM_BATTLEFIELD: {
			// Runs in bucket 8, after the HP changes, death animation and effects for this char
			// that were pending ahead of it.
			Char chr = (Char) cr.object1;
			// Remove from list
			mReg.charList.Remove(chr);
			// Update the HP to the maximum
			chr.SetHP(chr.GetHPMax());
			// Recalculate ranges for cursor
			game.RecalculateWalkingPathForSelectedChar(chr);
			// Change quick info panel to non char info
			// if cursor pointing at this char directly on the playground field
			if (mReg.cursor.GetXY().Equals(chr.GetXY())) {
				mReg.game.panelQuickInfo.tabChar.SetActive(false);
				mReg.game.panelQuickInfo.tabNonChar.SetActive(true);
			}
		}
			break;

		case CommandRecord.CT_ADD_EFFECT_LEVEL_UP: {
			Char chr = (Char) cr.object1;
			// The char could have been removed in the meantime
			if (chr != null) {
				// Check for a level up now, and start the particles if so
				if (chr.CheckLvlUp()) {
					// Uses the e local declared in the effect case. Sound is always on for this
					// effect regardless of the record's flagSound.
					e = EffectFactory.Create(mReg, cr.value, true, chr.GetX(), chr.GetY(), null, null, null);
					mReg.effects.Add(e);
				}
			}
		}
			break;
		
		//-------- Action
		case CommandRecord.CT_VISUALIZE_SELECTED_MODE:
			mReg.action.VisualizeSelectedMode((Char) cr.object1);
			break;
		
		case CommandRecord.CT_VISUALIZE_MOVED_MODE:
			mReg.action.VisualizeMovedMode((Char) cr.object1);
			break;

		case CommandRecord.CT_VISUALIZE_NORMAL_MODE:
			mReg.action.VisualizeStartMode();
			break;

		case CommandRecord.CT_VISUALIZE_ATTACK_MODE:
			mReg.action.VisualizeAttackMode((Char) cr.object1);
			break;

		case CommandRecord.CT_VISUALIZE_SPECIAL_MOVE_MODE:
			mReg.action.VisualizeSpecialMoveMode((Char) cr.object1);
			break;

		//-------- Actions
		case CommandRecord.CT_DECREASE_SP:
			Char dChr = (Char) cr.object1;
			dChr.SetSP(dChr.GetSP() - cr.value);
			break;

		case CommandRecord.CT_RESET_SPM_USED:
			Char chrTmp = (Char) cr.object1;
			if (chrTmp != null) {
				chrTmp.SetSPMUsed(null);
			}
			break;

		case CommandRecord.CT_ACTIVATE_ALLY:
			mReg.allyPool.Activate((String) cr.object1, mReg.tileGrid, new Coord(cr.x, cr.y));
			break;

		case CommandRecord.CT_FORCE_ACTIVATE_ALLY:
			// The turn is finished directly, not through CT_FINISHED_TURN_CHAR, so the automatic
			// end-of-turn check in that handler does not run here.
			mReg.allyPool.ForceActivate((Char) cr.object1, cr.coord);
			((Char) cr.object1).SetFinishedTurn(true);
			break;

		case CommandRecord.CT_ADD_CHAR_TO_BATTLE:
			// The cast to byte keeps only the low 8 bits, so a class id arrives unchanged only
			// within 0..255.
			mReg.ee.AddCharToBattlefield((byte) cr.value, (int) cr.object1, (int) cr.object2, cr.x, cr.y, cr.flag, cr.flag2);
			break;

		case CommandRecord.CT_START_FRAME_SEQUENCE_ATTACK:
		case CommandRecord.CT_START_FRAME_SEQUENCE_ATTACK_HIGH: {
			Char chr = (Char) cr.object1;
			chr.StartFrameSequenceAttack((Coord) cr.object2);
			break;
		}

		case CommandRecord.CT_SET_FRAME_SEQUENCE_DEATH: {
			Char chr = (Char) cr.object1;
			chr.SetFrameSequenceDeath();
			break;
		}

		// ----------------- low priority
		case CommandRecord.CT_LEVEL_UP:
			Char chrLU = (Char) cr.object1;
			chrLU.DoLvlUp(true);
			break;

		case CommandRecord.CT_CHANGE_POSITIONS: {
			Char chrCP1 = (Char) cr.object1;
			Char chrCP2 = (Char) cr.object2;
			// The old position is saved first because the first SetXY overwrites it.
			int oldX = chrCP1.GetX();
			int oldY = chrCP1.GetY();
			chrCP1.SetXY(chrCP2.GetX(), chrCP2.GetY());
			chrCP2.SetXY(oldX, oldY);
		}
			break;

		case CommandRecord.CT_FINISHED_TURN_CHAR:
			mReg.game.panelQuickInfo.EnforceUpdate();
			((Char) cr.object1).SetFinishedTurn(cr.flag);
			if (((Char) cr.object1).IsAlly()) {
				// This queues a CT_SUSPEND_SAVE in bucket 20, so it runs after every other pending
				// command rather than now.
				SuspendSave();
				Char chr = mReg.charList.Get(mReg.cursor.GetXY());
				mReg.game.panelQuickInfo.UpdateChar(chr);
			}

			// The turn ends automatically only when no ally is active or can still be activated,
			// no other finished-turn record is pending, and it is the user's turn.
			if (!mReg.charList.ExistsActiveAlly()
				 && (!mReg.allyPool.IsAnyCharActivailable())
				 && (!mReg.cmdQueue.ExistsPendingCommand(CommandRecord.CT_FINISHED_TURN_CHAR))
				 && mReg.game.IsUserTurn()) {
				mReg.game.MenuActionEndTurn();
			}
			break;

		case CommandRecord.CT_HIDDEN_FLAG:
			((Char) cr.object1).SetHidden(cr.flag);
			break;
	
		case CommandRecord.CT_SET_FSM_STATE:
			mReg.action.SetState(cr.x);
			break;
			
		case CommandRecord.CT_END_AI_TURNS_CLEANUP:
			game.EndAITurnsCleanup();
			break;
			
		case CommandRecord.CT_GAME_EVENT:
			mReg.sm.CheckEvent(cr.currEvent);
			break;
			
		case CommandRecord.CT_EXECUTE_AI_TURN:
			game.ExecuteAITurn(cr.value);
			break;

		case CommandRecord.CT_HANDLE_SCENARIO_WON:
			mReg.sm.HandleEventScenarioWon(cr.currEvent);
			break;
			
		case CommandRecord.CT_DISPLAY_MISSION_SUCCESS:
			mReg.fader.FadeIn();
			mReg.sm.DisplayMissionSuccessScreen((string) cr.object1);
			break;

		case CommandRecord.CT_DISPLAY_MISSION_FAILURE:
			mReg.fader.FadeIn();
			mReg.sm.DisplayMissionFailureScreen((string) cr.object1);
			break;

		case CommandRecord.CT_SET_SCENARIO_FINISH_FLAG:
			mReg.sm.SetCanBeFinished(cr.flag);
			break;

		case CommandRecord.CT_SUSPEND_SAVE:
			game.SuspendSave();
			break;
		
		} // end switch
	}
}

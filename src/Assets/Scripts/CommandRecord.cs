using System;
using UnityEngine;

/// <summary>
/// Command record
/// </summary>
public class CommandRecord
{
	// Command types for CommandQueue
	// priorities are structured in hundreds (type / 100).
	// **** priority 1 ==> high prio
	public const int CT_START_FRAME_SEQUENCE_ATTACK_HIGH = 100;
	public const int CT_ACTION_TALK = 101;

	// **** priority 2 ==> low prio
	// moves, attacks,  
	public const int CT_DELAY_NEXT_COMMAND = 200;
	// phase event won (if not done until now)
	public const int CT_HANDLE_SCENARIO_WON = 201;
	/// <summary>
	/// Inside a bucket the number does not order anything. Records of one bucket run in arrival
	/// order, so a 204 queued earlier runs before a 200 queued later.
	/// </summary>
	public const int CT_SET_CURSOR_POSITION = 202;
	public const int CT_MOVE_CURSOR_TO = 203;
	public const int CT_SCROLL_CURSOR_TO = 204;
	public const int CT_MOVE_TO = 210;
	public const int CT_MOVE_TO_XY = 211;
	public const int CT_ATTACK = 212;
	public const int CT_HALF_STEP_TO = 213;
	public const int CT_SPM_EXECUTE = 214;
	public const int CT_SET_ENUMERATOR_ALLY = 215;
	public const int CT_HIDDEN_FLAG = 216;
	
	// adding an effect stuff
	public const int CT_ADD_EFFECT = 250;
	
	public const int CT_SET_FSM_STATE = 280;
	public const int CT_CALL_ACTION_PANEL = 281;
	public const int CT_VISUALIZE_SELECTED_MODE = 282;
	public const int CT_VISUALIZE_MOVED_MODE = 283;
	public const int CT_VISUALIZE_NORMAL_MODE = 284;
	public const int CT_VISUALIZE_ATTACK_MODE = 285;
	public const int CT_VISUALIZE_SPECIAL_MOVE_MODE = 286;
	public const int CT_ACTIVATE_ALLY = 290;
	public const int CT_ADD_CHAR_TO_BATTLE = 291;
	public const int CT_FORCE_ACTIVATE_ALLY = 292;
	public const int CT_START_FRAME_SEQUENCE_ATTACK = 293;
	public const int CT_SET_FRAME_SEQUENCE_DEATH = 294;
	public const int CT_DO_HP_CHANGE = 295;
	public const int CT_CHANGE_POSITIONS = 296;
	public const int CT_CB_MOVED = 297;

	// **** priority 4
	public const int CT_ADD_EFFECT_LOW_PRIO = 401;
	
	// **** priority 5
	public const int CT_ADD_EFFECT_LOWER_PRIO = 500;
	
	// **** priority 5
	public const int CT_DO_HP_CHANGE_LOW_PRIO = 501;
	
	// **** priority 7
	public const int CT_SET_CURSOR_POSITION_LOW = 700;
	// adding an effect stuff
	public const int CT_ADD_EFFECT_LOWEST_PRIO = 701;
	
	public const int CT_DO_HP_CHANGE_LOWEST_PRIO = 702;
	
	// **** priority 8
	public const int CT_SET_CURSOR_POSITION_LOWEST = 801;
	public const int CT_REMOVE_CHAR_FROM_BATTLEFIELD = 802;
	
	// **** priority 9
	// adding a effect stuff
	public const int CT_ADD_EFFECT_LEVEL_UP = 902;
	public const int CT_DECREASE_SP = 903;
	public const int CT_RESET_SPM_USED = 904;
	public const int CT_LEVEL_UP = 905;
	
	// ---- priority 10
	public const int CT_FINISHED_TURN_CHAR = 1002;
	
	//"""""""""""""""""" AI stuff
	public const int CT_CALCULATE_AI_CHAR_ACTION = 1101;

	public const int CT_EXECUTE_AI_TURN = 1201;
	public const int CT_END_AI_TURNS_CLEANUP = 1202;
	// ---- end of 12xx block
	
	// Game event
	public const int CT_GAME_EVENT = 1301;
	
	// Phase event handling
	public const int CT_DISPLAY_MISSION_SUCCESS = 1400;
	public const int CT_DISPLAY_MISSION_FAILURE = 1401;
	
	public const int CT_SET_SCENARIO_FINISH_FLAG = 1500;
	
	// 2000
	public const int CT_SUSPEND_SAVE = 2000;

	// ---- End of enum of types
	public bool flagParallel;
	/// <summary>
	/// Priority comes only from type / 100 using integer division: 295 gives bucket 2 and 1002
	/// gives bucket 10. Lower buckets run first. A new type's number picks its bucket.
	/// </summary>
	public int type;
	public SPM spm;
	public object object1; // usually a Char
	public object object2; // usually a 'target Char' or a target widget
	public object object3; // any object
	public bool flag;
	public bool flag2;
	public bool flag3;
	/// <summary>
	/// The payload fields have no fixed meaning. Each CommandQueue method chooses which ones to
	/// fill, and ExecuteCommand must read the same ones for that type.
	/// </summary>
	public int x;
	public int y;
	public int value;
	public GameEvent currEvent;
	public long longValue;
	public Coord coord;
	public float floatValue;
	public bool flagSound;

	/// <summary>
	/// Constructor
	/// </summary>
	public CommandRecord()
	{
	}
	
	/// <summary>
	/// Determines whether this instance has higher priority than cmpCr.
	/// </summary>
	/// <returns><c>true</c> if this instance has higher priority than the specified cmpCr; otherwise, <c>false</c>.</returns>
	/// <param name="cmpCr">Compare record.</param>
	public bool HasHigherPriority(CommandRecord cmpCr) {
		// Example: 101 against 297 compares 1 with 2 and is true. 200 against 297 compares 2 with
		// 2 and is false, so a new record never moves ahead of one in its own bucket.
		return ((type / 100) < (cmpCr.type / 100));
	}
	/// <summary>
	/// Determines whether this instance has same priority than cmpCr.
	/// </summary>
	/// <returns><c>true</c> if this instance has the same priority as the specified cmpCr; otherwise, <c>false</c>.</returns>
	/// <param name="cmpCr">Compare record.</param>
	public bool HasSamePriority(CommandRecord cmpCr) {
		// Decides whether a flagParallel chain continues: 294 and 212 match, 294 and 401 do not.
		return ((type / 100) == (cmpCr.type / 100));
	}
}

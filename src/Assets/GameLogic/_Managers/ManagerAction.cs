using System;
using UnityEngine;

/// <summary>
/// Handler for all character actions of the player(s) 
/// (select character, perform an action , move, attack ...)
///
/// The main cycle is SelectCharacter-->DetermineActionForSelectedChar-->Move-->Attack
/// All other actions are specials and do affect the main cycle (or are canceled)
///
/// </summary>
public class ManagerAction {
	public const int UI_STATE_START = 0; // initial state of UI
	public const int UI_STATE_SELECTED = 1; // character selected
	public const int UI_STATE_SKILL_USAGE = 2; // for skills

	public const int ST_START = 0; // default state - in an ongoing turn set: you may stop and do other stuff, menu etc...
	public const int ST_SELECTED = 1; // a character is selected
	public const int ST_ATK_CHOSEN_NO_MOVE = 2; // after clicking on the attack button first
	public const int ST_SPM_CHOSEN_NO_MOVE = 3; // after clicking on a special move button first
	public const int ST_MOVE_CHOSEN = 4; // after clicking on the move button first
	public const int ST_MOVED = 5; // a character moved
	public const int ST_ATK_CHOSEN_AFTER_MOVE = 6; // after chosing the attack button while having moved already this turn
	public const int ST_SPM_CHOSEN_AFTER_MOVE = 7; // after chosing a special move button while having moved already this turn
	public const int ST_MOVE_CHOSEN_AFTER_MOVE = 8; // after chosing the move button while having moved already this turn

	protected SystemRegistry mReg;
	protected IEngineCharacter ce;
	protected GameConfiguration res;
	private ManagerActionTiles mat;

	public int uiState; // ui state UI_STATE_START, UI_STATE_SELECTED for handling single finger or touchscreen input
	public int charState; // state of operation: one of ST_START, ST_SELECTED, ST_ATK_CHOSEN_NO_MOVE, ST_MOVED, ST_ATK_CHOSEN_AFTER_MOVE, ST_MOVE_CHOSEN, ST_MOVE_CHOSEN_AFTER_MOVE

	public string allyCallName; // name of targeted ally in select ally dialog for SPM 'call reinforcements'
	public bool bCriticalUserInput; // can't skip cut scenes for skills marked as critical

	public PanelAction actionPanel;


	public ManagerAction(SystemRegistry reg, PanelAction theActionPanel) {
		mReg = reg;
		ce = mReg.ce;
		res = mReg.cfg;
		mat = mReg.mat;
		uiState = UI_STATE_START;
		charState = ST_START;
		actionPanel = theActionPanel;
	}

	public int GetUIState() {
		return uiState;
	}

	public void SetState(int state) {
		charState = state;
	}

	public int GetState() {
		return charState;
	}

	/// <summary>
	/// User tapped on a tile
	/// </summary> 
	public void Execute() {
		// default case for a normal screen tap by the user
		switch(uiState) {
			case UI_STATE_START:
				SelectCharacter();
				break;
			case UI_STATE_SELECTED:
				DetermineActionForSelectedChar();
				break;
			case UI_STATE_SKILL_USAGE:
				mReg.cursor.SetCursorSPM();
				mat.RemoveAffectedAreaTiles(); // !mind the order: remove before setting as IsAuraEffect turns on and off effect tiles...
				mat.SetAffectedAreaTiles(mReg.ce.GetActionChar().GetSPMUsed().GetTargetType(), mReg.cursor.GetXY(), mReg.ce.GetActionChar().GetSPMUsed().GetAoEType());
				// Only a second tap on the same grid position confirms a skill; the first tap just
				// previews its area. A false result from ExecuteSPM keeps skill usage active, so
				// the user can retarget or answer a dialog that finishes the action later.
				if(mReg.game.IsSameGridPosTappedAgain() && (ExecuteSPM())) {
					uiState = UI_STATE_START;
					mReg.cursor.SetCursorNormal();
				}
				else {
					// only state not part of action is clicking on those tiles where a character resides already
					Coord tempc = mReg.cursor.GetXY();
					// An empty tile outside the skill's selectable zone becomes a walk order. The
					// return skips the forbidden-cursor checks below.
					if(mReg.charList.Get(tempc) == null && ce.GetActionChar().GetSPMUsed().GetTargetType() != SPM.TARGET_TYPE_UNOCCUPIED_FIELD) {
						// if not click inside SPMs zone: walk, but only if target is not selectable
						if(!mReg.mat.IsCharInAffectedZone() || !mReg.mat.IsRangeTileSPMAttack(tempc)) {
							Move();
							return;
						}
					}
					else if(mReg.charList.Get(tempc) == null && ce.GetActionChar().GetSPMUsed().GetTargetType() == SPM.TARGET_TYPE_UNOCCUPIED_FIELD) {
						// walk too...
						if(!mReg.mat.IsRangeTileSPMAttack(tempc)) {
							Move();
							return;
						}
					}
					// don't allow anything except moving if no one can be targeted (so turned on buff, attack no target etc are forbidden)
					if(!ActRng.IsInRange(ce.GetActionChar().GetXY(), mReg.cursor.GetXY(), ce.GetActionChar().GetSPMUsed().GetRangeType())) {
						// Out of the skill's range the cursor is only marked forbidden; no order
						// is issued here.
						mReg.cursor.SetCursorForbidden();
					}
					// for SPMs targeting empty tiles allow only targeting self among occupied tiles
					if(ce.GetActionChar().GetSPMUsed().GetTargetType() == SPM.TARGET_TYPE_UNOCCUPIED_FIELD
						&& !ce.GetActionChar().GetXY().Equals(mReg.cursor.GetXY())
						&& mReg.charList.Get(mReg.cursor.GetXY()) != null) {
							// Self is the only occupied tile that a TARGET_TYPE_UNOCCUPIED_FIELD
							// skill may point at.
							mReg.cursor.SetCursorForbidden();
					}
				}
				break;
		}
	}

	/// <summary>
	/// Steps back one UI level: skill usage goes to selected, and selected goes to start.
	/// Cancelling at start does nothing.
	/// </summary>
	public void Cancel() {
		switch(uiState) {
			case UI_STATE_START:
				break;
			case UI_STATE_SELECTED:
				uiState = UI_STATE_START;
				CancelCharacterSelection();
				break;
			case UI_STATE_SKILL_USAGE:
				// cancel skill-target selection, back to attack/skill selection
				uiState = UI_STATE_SELECTED;
				mat.RemoveRangeTilesSPMAttack();
				mat.SetAttackRangeTiles(ce.GetActionChar().GetXY(), ce.GetActionChar().GetRangeType());
				// The SPM is cleared after the tiles are rebuilt from the character's own range
				// type. From then on, Move and CallbackMoved fall back to plain attack handling.
				ce.GetActionChar().SetSPMUsed(null);
				// The plain attack preview (inner ring aoe 1) is shown only if the cursor lies
				// within the character's max attack range.
				if(ActRng.IsInRange(ce.GetActionChar().GetXY(), mReg.cursor.GetXY(), ActRng.GetMaxRange(ce.GetActionChar().GetRangeType()))) {
					mReg.cursor.SetCursorAttack();
					mat.RemoveAffectedAreaTiles();
					mat.SetAffectedAreaTiles(SPM.TARGET_TYPE_FOE, mReg.cursor.GetXY(), 1);
				}
				else {
					mReg.cursor.SetCursorForbidden();
				}
				// re-setting the quick info is needed too...
				mReg.game.panelQuickInfo.fontSPMText.SetActive(false);
				// The quick info tab is chosen by whether a character stands under the cursor.
				Char charTargeted = mReg.charList.Get(mReg.cursor.GetXY());
				if(charTargeted == null) {
					mReg.game.panelQuickInfo.tabChar.SetActive(false);
					mReg.game.panelQuickInfo.tabNonChar.SetActive(true);
				}
				else {
					mReg.game.panelQuickInfo.tabChar.SetActive(true);
					mReg.game.panelQuickInfo.tabNonChar.SetActive(false);
				}
				break;
		}
	}

	/// <summary>
	/// STEP I: Character selection
	/// </summary>
	protected void SelectCharacter() {
		// An empty tile clears the range tiles. Foes and allies that have finished get a
		// greyed-out preview only, and uiState stays at start.
		Char charPosTapped = ce.GetCharacterCursored();
		if(charPosTapped == null) {
			// clicked blank square -> remove range tiles
			mReg.mat.RemoveRangeTilesMov();
			mReg.mat.RemoveRangeTilesSPMAttack();
			return;
		}
		// inactive tapping conditions
		if(!charPosTapped.IsAlly()) {
			VisualizeGreyedOutSelection(charPosTapped);
			return;
		}
		if(charPosTapped.HasFinishedTurn()) {
			VisualizeGreyedOutSelection(charPosTapped);
			return;
		}
		if(charPosTapped.HasFinishedTurn()) {
			return;
		}
		// default path: active selection
		uiState = UI_STATE_SELECTED;
		// From here on, taps go to DetermineActionForSelectedChar.
		VisualizeSelectedMode(charPosTapped);
		mReg.game.SetButtonMode(GameService.MODE_CANCEL);
	}

	/// <summary>
	/// STEP II: determine what to do with the selected character
	/// </summary>
	protected void DetermineActionForSelectedChar() {
		// Tapping the selected character's own tile opens the action panel. Any other tile is
		// either a walk or an attack.
		Coord tappedPos = mReg.cursor.GetXY();
		if(tappedPos.Equals(ce.GetActionChar().GetXY())) {
			// standing still front the selected character -> ask action panel
			mReg.cursor.SetCursorNormal();
			// Battlefield input stays off while the action panel is open. CallbackActionPanel
			// turns it back on outside its try block, so it returns for every chosen item.
			mReg.game.isBattlefieldInputActive = false;
			actionPanel.Show(mReg, ce.GetActionChar(), this.CallbackActionPanel);
		}
		else {
			if(mReg.charList.Get(tappedPos) == null) {
				Move();
			}
			else {
				// attack and stop selector
				if(mReg.game.IsSameGridPosTappedAgain()) {
					// 2nd tap on the same square -> attack confirmation
					Attack();
				}
				else {
					// A first tap on an occupied tile only previews: a forbidden cursor if
					// CanAttack fails, otherwise the attack cursor with the inner-ring aoe.
					if(!ce.CanAttack(ce.GetActionChar(), ce.GetCharacterCursored())) {
						mReg.cursor.SetCursorForbidden();
					}
					else {
						mReg.cursor.SetCursorAttack();
						mat.SetAffectedAreaTiles(SPM.TARGET_TYPE_FOE, mReg.cursor.GetXY(), 1);// changes the inner ring attack aoe
					}
				}
			}
		}
	}

	/// <summary>
	/// An item equal to ACTION_END_TURN ends the turn, and any item above it is a skill. Any other
	/// value changes nothing but input.
	/// </summary>
	public void CallbackActionPanel(int chosenItem) {
		try {
			// end turn
			if(chosenItem == PanelAction.ACTION_END_TURN) {
				Finish();
			}
			// any skills?
			if(chosenItem > PanelAction.ACTION_END_TURN) {
				VisualizeSpecialMoveMode(ce.GetActionChar());
				uiState = UI_STATE_SKILL_USAGE;
				mReg.game.panelQuickInfo.SetSPMInfo();
			}
		} catch {}
		mReg.game.isBattlefieldInputActive = true;
	}

	/// <summary>
	/// Executes a move if possible.
	/// </summary>
	public void Move() {
		// A tile outside movement range but inside SPM/attack range is a target preview, not a
		// walk. Only the cursor and inner-ring area change, and no order is queued.
		if(!mat.IsRangeTileMov(mReg.cursor.GetXY()) && mat.IsRangeTileSPMAttack(mReg.cursor.GetXY())) {
			// skip all below stuff except changing the cursor if this is an area range covered by an SPM...
			// set to attack mode but with an inset cross showing it as an SPM
			if(ce.GetActionChar().GetSPMUsed() != null) {
				mReg.cursor.SetCursorSPM();
			}
			else {
				mReg.cursor.SetCursorAttack();
				mat.RemoveAffectedAreaTiles();
				mat.SetAffectedAreaTiles(SPM.TARGET_TYPE_FOE, mReg.cursor.GetXY(), 1);// changes the inner ring attack aoe
			}
			return;
		}
		// otherwise regular walking outside of SPM range
		if(!mat.IsRangeTileMov(mReg.cursor.GetXY())) {
			mReg.cursor.SetCursorForbidden();
			return;
		}
		mReg.cursor.SetCursorWalk();
		// Tapping the character's own tile inside walk range changes only the cursor, and no move
		// is queued.
		if(ce.GetActionChar().GetXY().Equals(mReg.cursor.GetXY())) {
			return;
		}
		// path: movement
		CoordList path = mat.GetCoordsMovRange();
		// A null path queues nothing, and the SPM/attack tiles stay as they are.
		if(path != null) {
			mat.RemoveRangeTilesSPMAttack();
			mReg.cmdQueue.MoveToXY(ce.GetActionChar(), mReg.cursor.GetXY(), GameConfiguration.CHAR_MOVE_SPEED, path);
			// !call back must be called just after movement has finished
			mReg.cmdQueue.CallbackMoved(ce.GetActionChar());
		}
	}

	/// <summary>
	/// CALLBACK after a succesful moveToXY 
	/// (after move executes mReg.cmdQueue.AssignTask(new Command(TaskList.TASK_CALLBACK, CHOICE_XXXX_ACTION_MODE_CALLBACK))
	///  and the reaction to the move action must be done when executing the command ... that's why this callback is needed)
	/// </summary>
	/// <param name="chr"></param>
	public void CallbackMoved(Char chr) {
		// Rebuilds ranges around the character's new position. A foe-targeting SPM uses attack
		// tiles, other target types use support tiles, and without an SPM the plain attack range
		// is used.
		if(chr.GetSPMUsed() != null) {
			// using SPM range instead of attack range
			mat.RemoveRangeTilesSPMAttack();
			if(chr.GetSPMUsed().GetTargetType() == SPM.TARGET_TYPE_FOE) {
				mat.SetAttackRangeTiles(chr.GetXY(), chr.GetSPMUsed().GetRangeType());
			}
			else {
				mat.SetSupportRangeTiles(chr.GetXY(), chr.GetSPMUsed().GetRangeType());
			}
			mat.RemoveAffectedAreaTiles();
			mat.SetAffectedAreaTiles(
				mReg.ce.GetActionChar().GetSPMUsed().GetTargetType(),
				mReg.cursor.GetXY(), 
				mReg.ce.GetActionChar().GetSPMUsed().GetAoEType()
			);
			mReg.cursor.SetCursorSPM();
		}
		else {
			mReg.cursor.SetCursorNormal();
			mat.RemoveRangeTilesSPMAttack();
			mat.SetAttackRangeTiles(chr.GetXY(), chr.GetRangeType());
		}
	}

	/// <summary>
	/// Unit has finished its turn
	/// </summary>
	protected void Finish() {
		// Blocks the character, resets the UI, and marks the turn finished in the command queue.
		// The pool flag is cleared once the turn is used.
		ce.GetActionChar().SetCharBlockedForThisTurn();
		uiState = UI_STATE_START;
		VisualizeStartMode();
		mReg.cmdQueue.SetFinishedTurnChar(ce.GetActionChar(), true);
		if(ce.GetActionChar().IsActionInvokedFromPool()) {
			ce.GetActionChar().SetActionInvokedFromPool(false);
		}
	}

	/// <summary>
	/// Unit has attacked
	/// </summary>
	protected void Attack() {
		mReg.cursor.SetCursorAttack();
		// The guards run in this order: CanAttack, self as target, then a target already dying
		// from pending damage.
		if(!ce.CanAttack(ce.GetActionChar(), ce.GetCharacterCursored())) {
			mReg.cursor.SetCursorForbidden();
			return;
		}
		if(ce.GetCharacterCursored() == ce.GetActionChar()) {
			return;
		}
		// Do not write orders for dead targets (i.e. at 0,0) 
		// ... bug does not occur currently due to 2nd tap requirement and asking for confirmation, so this is just a security warning
		if(ce.GetCharacterCursored() != null && (ce.GetCharacterCursored().GetHP() + ce.GetCharacterCursored().pendingHPLoss <= 0)) {
			return;
		}
		//* diplomacy
		if(!Faction.IsWarBetween(ce.GetCharacterCursored().GetFaction(), ce.GetActionChar().GetFaction())) {
			// Attacking a faction not at war needs a yes/no, and CallbackConfirmAttack runs later
			// with the answer. At war it is called directly.
			mReg.game.dlgYesNo.Show(mReg, "Query", "Really attack an Ally?", this.CallbackConfirmAttack);
		}
		else {
			CallbackConfirmAttack(DialogPanelYesNo.NO_BUTTON);
		}
	}

	/// <summary>
	/// Check what to do after input attack query
	/// </summary>
	/// <param name='choice'>
	/// DialogPanelYesNo.NO_BUTTON, DialogPanelYesNo.YES_BUTTON.
	/// </param>
	protected void CallbackConfirmAttack(int choice) {
		// Any choice other than DlgYesNo.NO carries out the attack. Input is re-enabled in every
		// case.
		if(choice == DlgYesNo.YES) {
			// if asking for attacking an ally confirm then force off fast mode
			bCriticalUserInput = true;
		}
		if(choice != DlgYesNo.NO) {
			ce.GetActionChar().SetCharBlockedForThisTurn();
			uiState = UI_STATE_START;
			VisualizeStartMode();
			// !important: critical hits
			ce.Attack(
				ce.GetActionChar(), 
				ce.GetCharacterCursored(), 
				ce.GetActionChar().GetAtk(), 
				ce.GetActionChar().GetAtkType(), 
				EffectFactory.GetWpnRelatedEffectId(ce.GetActionChar()), // wpn effect type
				true, 
				true, 
				true, 
				false
			);
			mReg.cmdQueue.SetFinishedTurnChar(ce.GetActionChar(), true);
			if(ce.GetActionChar().IsActionInvokedFromPool()) {
				ce.GetActionChar().SetActionInvokedFromPool(false);
			}
		}
		mReg.game.isBattlefieldInputActive = true;
	}

	/// <summary>
	/// Executes a special move
	/// </summary>
	protected bool ExecuteSPM() {
		// Returns true only when the SPM has been handed to CallbackConfirmSPMAttack. Every false
		// return leaves Execute in skill usage, including the cases where a yes/no dialog or the
		// char pool takes over and completes the action through its own callback.
		SPM theSPM = ce.GetActionChar().GetSPMUsed();
		// that's a universal guard - all SPM can only be used within range
		if(!ActRng.IsInRange(ce.GetActionChar().GetXY(), mReg.cursor.GetXY(), theSPM.GetRangeType())) {
			mReg.cursor.SetCursorForbidden();
			return false;
		}
		switch(theSPM.GetTargetType()) {
			case SPM.TARGET_TYPE_FOE:
				if(!mReg.mat.IsCharInAffectedZone()) {
					// exit if user clicked on an empty zone
					return false;
				}
				// The dead-target check applies only to aoe type 1.
				if(theSPM.GetAoEType() == 1) {
					// can't attack a dead unit located in mid of the cross ...
					if(
						ce.GetCharacterCursored() != null && (ce.GetCharacterCursored().GetHP() + ce.GetCharacterCursored().pendingHPLoss <= 0)
					) {
						return false;
					}
				}
				// steal requires an adjacent character
				if(theSPM.GetId() == SPMType.ID_PURSE_STRIKE && ce.GetAdjacentCharacter(ce.GetActionChar().GetXY(), 2) == null) {
					return false;
				}
				// Thief's assassination not allowed if no free LOS
				if(
					theSPM.GetId() == SPMType.ID_ASSASSINATE && !ce.IsFreeLineOfSight(ce.GetActionChar().GetXY(), mReg.cursor.GetXY())
				) {
					mReg.game.ShowMessageBox("Info", "Free line of sight is required between attacker and opponent.", null);
					return false;
				}
				// check other cases where SPM not allowed
				//* terrain condition destroy barrack (SPM allowed to target, that is, but not to attack attributes) 
				if(theSPM.GetId() == SPM.SPM_ID_TRAP || theSPM.GetId() == SPMType.ID_MASS_WEAKEN) {
					if(mReg.objList.IsBarracks(ce.GetActionChar().GetX(), ce.GetActionChar().GetY()) || mReg.objList.IsPalisade(ce.GetActionChar().GetX(), ce.GetActionChar().GetY())) {
						mReg.game.ShowMessageBox("Info", "'" + theSPM.GetName() + "' cannot be used on top of barracks or palisades.", null);
						return false;
					}
				}
				// * diplomacy - !DO NOT PUT INNER RING AOE inside DLG CONFIRM ATTACK (it will loop trying to reload the last successful -inner-ring- SPM) 
				if(theSPM.GetAoEType() == 1) {
					// attack from inside cross to center (inner ring) -> not allowed
					if(ce.GetActionChar().GetXY().Equals(mReg.cursor.GetXY())) {
						return false;
					}
					Char targetedChar = ce.GetCharacterCursored();
					if(targetedChar != null) {// can be null (if selecting the inner ring cross of an empty tile...)
						if(!Faction.IsWarBetween(targetedChar.GetFaction(), ce.GetActionChar().GetFaction())) {
							// confirm ally attack (except for buff and trap, these can be used anyway...)
							if(theSPM.GetId() == SPM.SPM_ID_BERSERK || theSPM.GetId() == SPM.SPM_ID_BOOST_AS) {
								mReg.game.ShowMessageBox("Info", "'" + theSPM.GetName() + "' cannot be used on allies.", null);
								return false;
							}
							// Returns false because the SPM then runs from the dialog callback,
							// not from here.
							mReg.game.dlgYesNo.Show(mReg, "Query", "Really attack an Ally?", this.CallbackConfirmSPMAttack);
							return false;
						}
					}
				}
				break;
			case SPM.TARGET_TYPE_FRIEND:
				if(!mReg.mat.IsCharInAffectedZone()) {
					return false;
				}
				//* "no effect on self"-effects 
				if(ce.GetActionChar().GetSPMUsed().GetId() == SPM.SPM_ID_PRESENT && ce.GetActionChar().GetXY().Equals(mReg.cursor.GetXY())) {
					return false;
				}
				//* cannot sacrifice enemies (nor self either)
				if(ce.GetActionChar().GetSPMUsed().GetId() == SPMType.ID_SACRIFICE) {
					Char targetedChar = ce.GetCharacterCursored();
					if(targetedChar != null) {
						if(Faction.IsWarBetween(targetedChar.GetFaction(), ce.GetActionChar().GetFaction())) {
							mReg.game.ShowMessageBox("Info", "You cannot sacrifice enemies.", null);
							return false;
						}
						else if(targetedChar.GetXY().Equals(ce.GetActionChar().GetXY())) {
							mReg.game.ShowMessageBox("Info", "You cannot sacrifice yourself.", null);
							return false;
						}
					}
				}
				//* tell "no gain" for upgrading weapons when weapon already maxxed out
				if(ce.GetActionChar().GetSPMUsed().GetId() == SPMType.ID_CHANGE_BLADE || ce.GetActionChar().GetSPMUsed().GetId() == SPMType.ID_CHANGE_SPEAR) {
					if(ce.GetActionChar().GetAtkType() == CharConstants.ATK_TYPE_HOLY) {
						mReg.game.ShowMessageBox("Info", "You decide to keep your superior Holy damage weapon.", null);
						return false;
					}
				}
				//* cannot apply intervene to enemies
				if(ce.GetActionChar().GetSPMUsed().GetId() == SPMType.ID_INTERVENTION) {
					Char targetedChar = ce.GetCharacterCursored();
					if(targetedChar != null) {
						if(Faction.IsWarBetween(targetedChar.GetFaction(), ce.GetActionChar().GetFaction())) {
							mReg.game.ShowMessageBox("Info", "Intervention cannot be used on opponents.", null);
							return false;
						}
					}
				}
				//* no can do SPMs on barracks 
				if(theSPM.GetId() == SPM.SPM_ID_RALLY || theSPM.GetId() == SPMType.ID_CHANGE_POSITIONS || theSPM.GetId() == SPMType.ID_INTERVENTION || theSPM.GetId() == SPM.SPM_ID_PRESENT) {
					if(mReg.objList.IsBarracks(mReg.cursor.GetX(), mReg.cursor.GetY()) || mReg.objList.IsPalisade(mReg.cursor.GetX(), mReg.cursor.GetY())) {
						mReg.game.ShowMessageBox("Info", "'" + theSPM.GetName() + "' cannot be used on top of barracks or palisades.", null);
						return false;
					}
				}
				//* critical character creation request end user input
				if(theSPM.GetId() == SPM.SPM_ID_PRESENT) {
					// "present" cannot be skipped -> character creation dialog is shown in intermediate scene!
					bCriticalUserInput = true;
				}
				break;
			case SPM.TARGET_TYPE_UNOCCUPIED_FIELD:
				if(!mReg.ce.IsWalkable(mReg.cursor.GetX(), mReg.cursor.GetY())) {
					return false;
				}
				//* can't spell Call and Call Reinforcements on a map with no camps or when max. allied units are reached
				if(theSPM.GetId() == SPMType.ID_SUMMON || theSPM.GetId() == SPMType.ID_ALLY_CALL) {
					// At the cap no unit is added; for example, 4 active allies with a maximum of
					// 4 is refused.
					if(mReg.charList.GetNoOfAllies() >= mReg.allyPool.GetMaxActiveFactionMembers()) {
						mReg.game.ShowMessageBox("Info", "Maximum of active allies reached (" + mReg.charList.GetNoOfAllies() + "/" + mReg.allyPool.GetMaxActiveFactionMembers() + ").", null);
						return false;
					}
				}
				//* terrain condition can't call onto barrack
				if(theSPM.GetId() == SPMType.ID_SUMMON || theSPM.GetId() == SPMType.ID_ALLY_CALL) {
					if(mReg.objList.IsBarracks(mReg.cursor.GetX(), mReg.cursor.GetY()) || mReg.objList.IsPalisade(mReg.cursor.GetX(), mReg.cursor.GetY())) {
						mReg.game.ShowMessageBox("Info", "'" + theSPM.GetName() + "' cannot be used on top of barracks or palisades.", null);
						return false;
					}
				}
				if(theSPM.GetId() == SPMType.ID_ALLY_CALL) {
					// Cleared before the pool dialog opens, so no name from an earlier call
					// remains.
					allyCallName = null;
					if(mReg.objList.GetCoords(Obj.OBJ_TYPE_ALLY_BARRACKS).GetSize() == 0) {
						mReg.game.ShowMessageBox("Info", "The Ally faction doesn't have any barracks here.", null);
						return false;
					}
					mReg.game.SwitchOffBattlefield();
					mReg.game.panelCharPool.Show(mReg, this.CallbackCharPoolSPMAlly, true);
					// Returns false because CallbackCharPoolSPMAlly completes the action and
					// switches the battlefield back on.
					return false;
				}
				break;
		}
		CallbackConfirmSPMAttack(DialogPanelYesNo.NO_BUTTON);
		return true;
	}


	/// <summary>
	/// Executes a SPM on an ally or selfs
	/// </summary>
	public void CallbackCharPoolSPMAlly(int choice) {
		if(choice != DlgYesNo.NO) {
			ce.GetActionChar().SetCharBlockedForThisTurn();
			ce.GetActionChar().GetSPMUsed().Execute(ce.GetActionChar(), mReg.cursor.GetXY());
			// critical since we have summoned and/or switched off the battlefield etc
			bCriticalUserInput = true;
			// !watch the order: after execute SPMUsed
			uiState = UI_STATE_START;
			mReg.cursor.SetCursorNormal();
			VisualizeStartMode();
			mReg.cmdQueue.SetFinishedTurnChar(ce.GetActionChar(), true);
			if(ce.GetActionChar().IsActionInvokedFromPool()) {
				ce.GetActionChar().SetActionInvokedFromPool(false);
			}
			// switch on battlefield again
			mReg.game.SwitchOnBattlefield();
			mReg.game.SetButtonMode(GameService.MODE_NEXT_ALLY);
		}
		else {
			// When the pool is cancelled, the battlefield comes back with the cancel button. The
			// character stays selected and the skill can be retargeted.
			mReg.game.SwitchOnBattlefield();
			mReg.game.SetButtonMode(GameService.MODE_CANCEL);
		}
	}

	/// <summary>
	/// Executes a SPM on an enemy
	/// </summary>
	protected void CallbackConfirmSPMAttack(int choice) {
		// On YES the UI reset happens here. On the direct path from ExecuteSPM, Execute resets
		// uiState and the cursor after the true return.
		if(choice == DlgYesNo.YES) {
			// if asking for attacking an ally confirm then force off fast mode
			bCriticalUserInput = true;
			uiState = UI_STATE_START;
			mReg.cursor.SetCursorNormal();
		}
		if(choice != DlgYesNo.NO) {
			ce.GetActionChar().SetCharBlockedForThisTurn();
			ce.GetActionChar().GetSPMUsed().Execute(ce.GetActionChar(), mReg.cursor.GetXY());
			VisualizeStartMode();
			mReg.cmdQueue.SetFinishedTurnChar(ce.GetActionChar(), true);
			if(ce.GetActionChar().IsActionInvokedFromPool()) {
				ce.GetActionChar().SetActionInvokedFromPool(false);
			}
		}
		mReg.game.isBattlefieldInputActive = true;
	}

	private void CancelCharacterSelection() {
		VisualizeStartMode();
		// Without an action character, only the visuals are reset.
		if(ce.GetActionChar() == null) {
			return;
		}
		// A character invoked from the pool goes back to the pool. Any other character returns to
		// its original coordinates, which undoes a walk made before the action was finished.
		if(ce.GetActionChar().IsActionInvokedFromPool()) {
			mReg.allyPool.Deactivate(ce.GetActionChar());
			// need to set preference or UpdateZoomZOrder() will turn it active again in the while to follow....
			ce.GetActionChar().SetActionInvokedFromPool(false);
		}
		else {
			Coord orig = ce.GetActionCharOrigCoord();
			ce.SetPosition(ce.GetActionChar(), orig.GetX(), orig.GetY());
		}
	}

	/// <summary>
	/// When the character is deselected reset to initial visualization
	/// </summary>
	public void VisualizeStartMode() {
		// Clears both movement and SPM/attack tiles. The next-ally button is set only during the
		// user's turn.
		mat.RemoveRangeTilesMov();
		mat.RemoveRangeTilesSPMAttack();
		mReg.game.CheckCursorSwitchRequired();
		if(mReg.game.IsUserTurn()) {
			mReg.game.SetButtonMode(GameService.MODE_NEXT_ALLY);
		}
		mReg.game.SetTextUsedSPM(string.Empty);
		mReg.game.panelQuickInfo.EnforceUpdate();
	}

	/// <summary>
	/// When a character is selected show its range tiles
	/// </summary> 
	public void VisualizeSelectedMode(Char chr) {
		// The action character must be set first, because Execute, Move and the callbacks all read
		// it through ce.
		ce.SetActionChar(chr);
		mat.SetMovementRangeTiles(chr, false);
		mat.SetAttackRangeTiles(chr.GetXY(), chr.GetRangeType());
		mReg.cursor.SetCursorNormal();
		mReg.game.CheckCursorSwitchRequired();
	}

	/// <summary>
	/// When a greyed out character is clicked show its greyed out range tiles
	/// </summary>
	public void VisualizeGreyedOutSelection(Char chr) {
		// While the game is busy, tapping gives no preview.
		if(mReg.game.isBusy) {
			return;
		}
		// With no action character set, the greyed-out preview leaves nothing selectable.
		ce.SetActionChar(null);
		mat.SetMovementRangeTiles(chr, true);
		// For example, a max range of 2 is shown as 3 when the character can use heavy armor.
		int atkRng = ActRng.GetMaxRange(chr.GetRangeType());
		if(chr.CanUseSPM(SPM.SPM_ID_HEAVY_ARMOR)) {
			atkRng++;// show expanded atk ranges for *equipped* heavy armored targets (make sure to adapt when buffs and passives are implemented)
		}
		mat.SetAttackRangeTilesGreyedOut(chr.GetXY(), chr.GetMovRange(), atkRng);
	}

	public void VisualizeMovedMode(Char chr) {
		mReg.game.CheckCursorSwitchRequired();
	}

	public void VisualizeAttackMode(Char chr) {
		mat.SetAttackRangeTiles(chr.GetXY(), chr.GetRangeType());
		mat.SetAffectedAreaTiles(SPM.TARGET_TYPE_FOE, mReg.cursor.GetXY(), 1);// changes the inner ring attack aoe
		mReg.game.CheckCursorSwitchRequired();
	}

	public void VisualizeSpecialMoveMode(Char chr) {
		// A foe-targeting SPM shows attack tiles, and other target types show support tiles. The
		// affected area follows the SPM's aoe type at the cursor.
		if(chr.GetSPMUsed().GetTargetType() == SPM.TARGET_TYPE_FOE) {
			mat.SetAttackRangeTiles(chr.GetXY(), chr.GetSPMUsed().GetRangeType());
		}
		else {
			mat.SetSupportRangeTiles(chr.GetXY(), chr.GetSPMUsed().GetRangeType());
		}
		mat.SetAffectedAreaTiles(
			mReg.ce.GetActionChar().GetSPMUsed().GetTargetType(),
			mReg.cursor.GetXY(), 
			mReg.ce.GetActionChar().GetSPMUsed().GetAoEType()
		);
		mReg.cursor.SetCursorSPM();
	}
}

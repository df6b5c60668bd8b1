/*
 * Runs one scenario of a campaign. CreateScenario builds the Scenario and its TileGrid, and the
 * game then passes each GameEvent to CheckEvent, which matches it against the scenario's
 * registered events that have not fired yet and sends each match to a handler for that event type.
 * Handlers act on the character list and the ally and enemy pools, mark their registered event as
 * fired, and may set the shared scenarioState and return a result line. A talk action ends the
 * pass early and hands the event to the command queue. Otherwise CheckEvent applies the general
 * win and loss rules, shows the outcome, and advances the turn when a turn ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ManagerScenario  {
	/// <summary>
	/// Shared registry through which every collaborator is reached: the character list, the pools,
	/// the game, the command queue and the sound and item managers.
	/// </summary>
	private SystemRegistry mReg;
	
	/// <summary>
	/// The outcome codes are ordered. Ongoing is 0, both win codes are positive so that
	/// "scenarioState &gt;= STATE_WON" covers them, and the loss and camp codes are negative.
	/// </summary>
	public const int	STATE_ONGOING = 0;
	public const int	STATE_WON = 1;
	public const int	STATE_WON_AND_AUTO_START_NEXT = 2;
	public const int	STATE_LOST = -1;
	public const int	STATE_CAMP_DECISION = -2;
	
	public Scenario currScenario;
	
	private string campaignId;
	
	/// <summary>
	/// Starts at 1. A value of 0 means a test map, and no result screen is shown for it.
	/// </summary>
	private int scenId;
	
	private TileGrid currLandscape;
	private int scenarioState;
	/// <summary>
	/// Reset to 1 only when a new scenario starts. A resumed scenario keeps the value given through
	/// SetTurnNo.
	/// </summary>
	private int turn;
	/// <summary>
	/// Holds the names of mercenary classes unlocked by won-scenario actions, joined with " and ".
	/// An empty string means nothing new can be hired.
	/// </summary>
	public string newClassAvailable;
	/// <summary>
	/// Cached spawn level. 0 means it has not been worked out yet, and CreateScenario resets it to
	/// 0.
	/// </summary>
	private int spawnLvl;
	
	/// <summary>
	/// Set by ActionTalk during a CheckEvent pass. It makes that pass stop and defer the current
	/// event to the command queue.
	/// </summary>
	private bool flagPostponeRemainingEvents;
	private bool canBeFinished;

	public ManagerScenario(SystemRegistry reg) {
		mReg = reg;
		
		scenId = 1;
		
		newClassAvailable = string.Empty;
	}
	
	/// <summary>
	/// Starts a fresh run of a scenario. The finish flag, state and spawn-level cache are reset
	/// before the Scenario is built, so a failed build never leaves the old values in place. With
	/// flagNewScen set, the character list is cleared, names are reset from the ally pool and the
	/// turn returns to 1. Otherwise the existing characters and turn count carry over. Exceptions
	/// from Scenario construction reach the caller, and currLandscape then stays null.
	/// </summary>
	public TileGrid CreateScenario(string campaignId, int scenId, bool flagNewScen) {
		currLandscape = null;
		
		SetCanBeFinished(false);
		
		this.campaignId = campaignId;
		
		SetScenId(scenId);
		
		scenarioState = STATE_ONGOING;
		spawnLvl = 0;
		
		if (flagNewScen) {
			mReg.charList.Clear();
			NameDB.Reset(mReg.allyPool);
			
			turn = 1;
		}
		
		try {
			currScenario = new Scenario(mReg, campaignId, scenId, flagNewScen);
			currScenario.CreateScenario();
		} catch {
			throw;
		}
		
		currLandscape = currScenario.GetLandscape();

		return currLandscape;
	}
	
	public bool CanBeFinished() {
		return canBeFinished;
	}
	public void SetCanBeFinished(bool flag) {
		canBeFinished = flag;
	}
	
	public int GetScenarioState() {
		return scenarioState;
	}
	public void SetScenarioState(int state) {
		scenarioState = state;
	}
	
	public void SetTurnNo(int i) {
		turn = i;
	}
	public int GetTurnNo() {
		return turn;
	}
	
	public byte[] GetSpawnClassIds() {
		return currScenario.GetSpawnClassIds();
	}
	/// <summary>
	/// Works out the level once per scenario and caches it. The scenario's own level is used when
	/// it is nonzero, and otherwise the ally pool's average level. If that average is also 0, the
	/// cache stays 0 and the value is worked out again on the next call.
	/// </summary>
	public int GetSpawnLvl() {
		if (spawnLvl == 0) {
			if (currScenario.GetSpawnLvl() == 0) {
				spawnLvl = mReg.allyPool.GetAverageLvl();
			}
			else {
				spawnLvl = currScenario.GetSpawnLvl();
			}
		}
		
		return spawnLvl;
	}
	
	/// <summary>
	/// Returns at once on a camp scenario, so the callback is not invoked there.
	/// </summary>
	public void DisplayScenarioDescription(bool cancelEnabled, GUICallbackDelegate callback) {
		if (mReg.cmps.IsCampScenario(mReg.sm.GetScenId())) {
			return;	// scenario descriptions and objectives not displayed on camp
		}
		
		currScenario.DisplayScenarioDescription(cancelEnabled,callback);
	}
	
	public string GetCampaignId() {
		return campaignId;
	}
	public CampaignRecord GetCampaignRecord() {
		return mReg.cmps.GetCampaignRecord(GetCampaignId());
	}
	
	/// <summary>
	/// True when the current id equals the campaign's scenario count. For example, scenario 8 of an
	/// 8-scenario campaign is the final one.
	/// </summary>
	public bool IsFinalScenario() {
		if (mReg.game.Cmp().noOfScenarios == scenId) {
			return true;
		}
		
		return false;
	}
	
	public int GetScenId() {
		return scenId;
	}
	public void SetScenId(int i) {
		scenId = i;
	}
	
	/// <summary>
	/// An opponent side counts as dead only when none of its members are on the map and the enemy
	/// pool has no character left to activate. Pool reserves can still arrive later, so the map
	/// alone is not enough.
	/// </summary>
	private bool CheckAllOpponentsDead() {
		if ((mReg.charList.GetNoOfAllyOpponents() == 0) && (!mReg.enemyPool.IsAnyCharActivailable())) {
			return true;
		}
		
		return false;
	}
	
	private bool CheckAllEnemiesDead() {
		if ((mReg.charList.GetNoOfEnemies() == 0) && (!mReg.enemyPool.IsAnyCharActivailable())) {
			return true;
		}
		
		return false;
	}
	
	private bool CheckAllAlliesDead() {
		if ((mReg.charList.GetNoOfAllies() == 0) && (!mReg.allyPool.IsAnyCharActivailable())) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Main updates are blocked while the result panel is open. A victory shows rewards and no
	/// hints.
	/// </summary>
	public void DisplayMissionSuccessScreen(string text) {
		mReg.game.flagMainUpdateBlocked = true;
		
		mReg.game.panelMissionResult.Show(mReg, scenId, currScenario.GetScenarioTitle(), "Victory", text,
		                                  null,
		                                  currScenario.rewards);
	}
	
	/// <summary>
	/// A defeat shows the scenario's hints and no rewards.
	/// </summary>
	public void DisplayMissionFailureScreen(string text) {	
		mReg.game.flagMainUpdateBlocked = true;
		
		mReg.game.panelMissionResult.Show(mReg, scenId, currScenario.GetScenarioTitle(), "DEFEAT", text,
		                                  currScenario.hints, null);
	}
	
	/// <summary>
	/// Before showing the panel, the hints are taken from the registered loss-hint events in the
	/// same way as on defeat. When several such events exist, the last one in the list wins.
	/// </summary>
	public void DisplayMissionRetreatScreen() {
		mReg.game.flagMainUpdateBlocked = true;
		
		IEnumerator e = currScenario.registeredEvents.GetEnumerator();
		while (e.MoveNext()) {
			GameEvent currEvent = (GameEvent)e.Current;
			if ((currEvent.GetEventType() == GameEvent.EVT_SCENARIO_LOST) && (currEvent.GetActionType() == GameEvent.ACTION_HINTS)) {
				currScenario.hints = currEvent.GetDataArray();
			}
		}
		
		mReg.game.panelMissionResult.Show(mReg, scenId, currScenario.GetScenarioTitle(), "Retreat", "You retreated from battle.",
		                                  currScenario.hints, null);
	}
	
	/// <summary>
	/// Handles one game event for the current scenario. Nothing happens once the scenario has an
	/// outcome. Otherwise the registered events are scanned in list order and each unfired event of
	/// the same type is dispatched. The newest nonempty report becomes the text shown on the result
	/// screen.
	/// </summary>
	public void CheckEvent(GameEvent currEvent) {
		if (scenarioState != STATE_ONGOING) {
			return;		// ignore when scenario has already been finished
		}
		
		string reportD = string.Empty;
		string reportN = string.Empty;
		// Cleared when any matching, still-unfired new-scenario event forces the turn to end or
		// starts the next scenario. The suspend save at the end of this method is then skipped.
		bool flagSaveOnEndNewScenario = true;
		
		flagPostponeRemainingEvents = false;
		
		// The count is taken once, so events added to the list during the scan are not visited in
		// this pass.
		int nRegisteredEvents = currScenario.registeredEvents.Count;
		for (int i = 0; i < nRegisteredEvents; i++) {
			// A failure while handling one registered event is swallowed. That event stays unfired
			// and the scan moves on to the next one.
			try {
				GameEvent originalEvent = (GameEvent)currScenario.registeredEvents[i];
				
				if (originalEvent.IsFired()) {
					continue;
				}
				
				if (originalEvent.GetEventType() == currEvent.GetEventType()) {
					switch (currEvent.GetEventType()) {	// switch on event type
					
					case GameEvent.EVT_NEW_SCENARIO:
						if ((originalEvent.GetActionType() == GameEvent.ACTION_FORCE_END_TURN) || (originalEvent.GetActionType() == GameEvent.ACTION_START_NEXT_SCENARIO)) {
							flagSaveOnEndNewScenario = false;
						}
						
						reportN = HandleEventNewScenario(currEvent,originalEvent);
						
						break;
					
					case GameEvent.EVT_TURN_STARTED:
						reportN = HandleEventTurnStarted(currEvent,originalEvent);
						break;
					
					case GameEvent.EVT_TURN_ENDED:
						reportN = HandleEventTurnEnded(currEvent,originalEvent);
						break;
					
					case GameEvent.EVT_KILLED:
						reportN = HandleEventKill(currEvent,originalEvent);
						break;
					}
				}
				
				if (!reportN.Equals(string.Empty)) {	// we always remember the newest result report
					reportD = reportN;
				}
				
				if (scenarioState == STATE_LOST) {
					break;	// no need continuing with other events
				}
				// After a talk action, nothing else runs in this call: no further events, no win
				// or loss checks, no turn advance. The whole event is handed to the command queue,
				// which checks it again once the dialog has finished.
				if (flagPostponeRemainingEvents) {
					mReg.cmdQueue.CheckEvent(currEvent);	// all remaining events are added to the command queue and postponed untill dialog finished
					return;
				}
			} catch {}
		}
		
		// check win/lose conditions
		if ((currEvent.GetEventType() == GameEvent.EVT_KILLED) || (currEvent.GetEventType() == GameEvent.EVT_KILLED)) {
			// Loss is tested before the win. If the last ally and the last opponent die in the
			// same event, the result is a defeat.
			if ((scenarioState != STATE_LOST) && (CheckAllAlliesDead())) {	// first check loss condition to keep priority
				scenarioState = STATE_LOST;
				reportD = "Your entire army was defeated.";
			}
			if ((scenarioState == STATE_ONGOING) && (CheckAllOpponentsDead())) {
				scenarioState = STATE_WON;
				reportD = "You defeated all opponents.";
			}
		}
		// A registered scenario-won event whose number is 1 also wins once every enemy is dead and
		// the enemy pool has no character left to activate. Its fired flag is not checked here.
		if ((scenarioState == STATE_ONGOING) && (currEvent.GetEventType() == GameEvent.EVT_KILLED)) {	// implicit win rules
			nRegisteredEvents = currScenario.registeredEvents.Count;
			for (int i = 0; i < nRegisteredEvents; i++) {
				GameEvent originalEvent = (GameEvent)currScenario.registeredEvents[i];
				if (originalEvent.GetActionType() == GameEvent.ACTION_SCEN_WON) {
					if ((originalEvent.GetNumber() == 1) && (CheckAllEnemiesDead())) {
						scenarioState = STATE_WON;
						reportD = "You defeated all enemies.";
					}
					else {
						continue;
					}
				}
			}
		}
		
		// Any outcome clears the movement, attack-range and affected-area overlays from the map.
		if (scenarioState != STATE_ONGOING) {
			mReg.mat.RemoveAffectedAreaTiles();
			mReg.mat.RemoveRangeTilesMov();
			mReg.mat.RemoveRangeTilesSPMAttack();
		}
		// Both win codes, STATE_WON (1) and STATE_WON_AND_AUTO_START_NEXT (2), reach this branch.
		// The scenario is recorded as accomplished unless it is a camp, and every registered
		// scenario-won event is passed to the command queue.
		if (scenarioState >= STATE_WON) {
			// Victory
			mReg.game.DisplayMessage("** VICTORY **",2.0f);
			
			mReg.game.CheckOccupiedTreasures();
			
			if (!mReg.cmps.IsCampScenario(GetScenId())) {
				GetCampaignRecord().SetScenarioAccomplished(GetScenId());
				GetCampaignRecord().accomplishedScenarios++;
			}
			
			IEnumerator e = currScenario.registeredEvents.GetEnumerator();
			while (e.MoveNext()) {
				GameEvent registeredEvent = (GameEvent)e.Current;
				if (registeredEvent.GetEventType() == GameEvent.EVT_SCENARIO_WON) {
					mReg.cmdQueue.HandleEventScenarioWon(registeredEvent);
				}
			}
			mReg.cmdQueue.SetCanBeFinished(true);
		}
		
		// On defeat, the hints for the failure screen come from the last loss-hint event in the
		// list.
		if (scenarioState == STATE_LOST) {
			// Defeat
			mReg.game.DisplayMessage("** DEFEAT **",2.0f);
			
			IEnumerator e = currScenario.registeredEvents.GetEnumerator();
			while (e.MoveNext()) {
				GameEvent ge = (GameEvent)e.Current;
				if ((ge.GetEventType() == GameEvent.EVT_SCENARIO_LOST) && (ge.GetActionType() == GameEvent.ACTION_HINTS)) {
					currScenario.hints = ge.GetDataArray();
				}
			}
			
			mReg.cmdQueue.SetCanBeFinished(true);
		}
		
		// Only STATE_WON opens the success screen, so a scenario that auto-starts the next one
		// gets no result screen. The screens go through the command queue and are shown after
		// anything already queued there.
		if (scenId != 0) {	// result screens are not shown on a test map
			if (scenarioState == STATE_LOST) {
				mReg.cmdQueue.DisplayMissionFailureScreen(reportD);
			}
			if (scenarioState == STATE_WON) {
				mReg.cmdQueue.DisplayMissionSuccessScreen(reportD);
			}
		}
		
		// The turn counter goes up only after the turn-ended handlers have run. A rule registered
		// for turn 5 therefore fires at the end of turn 5, before turn becomes 6.
		if ((currEvent.GetEventType() == GameEvent.EVT_TURN_ENDED) && (scenarioState == STATE_ONGOING)) {
			turn++;
			mReg.game.DisplayMessage("Player Turn",0.7f);
			
			try {
				mReg.game.CheckOccupiedTreasures();
			} catch {}
			
			mReg.game.SuspendSave();
			mReg.game.SetFlagUserTurn(true);
		}

		if ((currEvent.GetEventType() == GameEvent.EVT_NEW_SCENARIO) && flagSaveOnEndNewScenario && (!flagPostponeRemainingEvents)) {
			mReg.game.SuspendSave();
		}
	}
	
	/// <summary>
	/// Empties the current scenario's event list, so later CheckEvent calls find nothing to match.
	/// </summary>
	public void ClearRegisteredEvents() {
		currScenario.registeredEvents.Clear();
	}
	
	// Event Handler Methods
	private string HandleEventNewScenario(GameEvent currEvent, GameEvent registeredEvent) {
		Char currChar = null;
		
		switch (registeredEvent.GetActionType()) {
		
		case GameEvent.ACTION_TALK:
			mReg.mgrSound.FadeToDialogMusic();
			ActionTalk(registeredEvent);
			return string.Empty;
			
		case GameEvent.ACTION_MARK_AS_HUNTED:
			ActionMarkAsPrimaryTarget(registeredEvent);
			return string.Empty;
			
		case GameEvent.ACTION_SET_COURIER_POS:
			currChar = mReg.charList.GetCharByName(registeredEvent.GetCharName());
			if (currChar == null) {
				currChar = mReg.enemyPool.GetCharByName(registeredEvent.GetCharName());
			}
			if (currChar != null) {
				currChar.SetAICourierTarget(registeredEvent.GetCoord());
				registeredEvent.SetFired(true);
			}
			return string.Empty;
			
		case GameEvent.ACTION_DISABLE_ALLY:
			currChar = mReg.allyPool.GetCharByName(registeredEvent.GetCharName());
			if (currChar != null) {
				// 1000 turns knocked out keeps the ally out of play for practically the whole
				// scenario.
				currChar.SetTurnsStillKnockedOut(1000);
				registeredEvent.SetFired(true);
			}
			return string.Empty;
			
		case GameEvent.ACTION_ACTIVATE_ALLY:
			ActionActivateAlly(registeredEvent);
			return string.Empty;
		
		case GameEvent.ACTION_ACTIVATE_RANDOM_ALLY:
			ActionActivateRandomAlly(registeredEvent);
			return string.Empty;
			
		case GameEvent.ACTION_ACTIVATE_ENEMY_OR_NEUTRAL:
			ActionActivateEnemy(registeredEvent);
			return string.Empty;
			
		case GameEvent.ACTION_DECLARE_WAR:
			// The event number names the side whose relationship with the neutrals changes. The
			// neutral flags are refreshed right after, so characters already on the map pick up
			// the new stance.
			if (registeredEvent.GetNumber() == Faction.ALLY) {
				Faction.DeclareWarNeutralAlly(true);
			}
			if (registeredEvent.GetNumber() == Faction.ENEMY) {
				Faction.DeclareWarNeutralEnemy(true);
			}
			
			mReg.charList.RefreshNeutralFlags();
			
			registeredEvent.SetFired(true);
			
			return string.Empty;
			
		case GameEvent.ACTION_DECLARE_PEACE:
			if (registeredEvent.GetNumber() == Faction.ALLY) {
				Faction.DeclareWarNeutralAlly(false);
			}
			if (registeredEvent.GetNumber() == Faction.ENEMY) {
				Faction.DeclareWarNeutralEnemy(false);
			}
			
			mReg.charList.RefreshNeutralFlags();
			
			registeredEvent.SetFired(true);
			
			return string.Empty;
			
		case GameEvent.ACTION_SET_POOL_FLAG:
			ActionSetPoolFlagAlly(registeredEvent);
			return string.Empty;
			
		case GameEvent.ACTION_DEACTIVATE_CHAR:
			ActionDeactivateChar(registeredEvent);
			return string.Empty;
			
		case GameEvent.ACTION_EQUIP_ITEM:
			ActionEquipItem(registeredEvent);
			return string.Empty;
		
		case GameEvent.ACTION_FORCE_END_TURN:
			// With IGNORE_NUMBER the user's turn always ends at once. With any other number, the
			// turn ends only when the random draw returns 1. The event is marked fired either way,
			// so it is tried only once.
			if (registeredEvent.GetNumber() == GameEvent.IGNORE_NUMBER) {
				mReg.game.ExecuteEndOfUserTurn();
			}
			else if (Randomizer.getInt(0,1) == 1) {
				mReg.game.ExecuteEndOfUserTurn();	// random monster attack
			}
			registeredEvent.SetFired(true);
			return string.Empty;
			
		case GameEvent.ACTION_SET_HP:
			currChar = mReg.charList.GetCharByName(registeredEvent.GetCharName());
			if (currChar != null) {
				currChar.SetHP(registeredEvent.GetNumber());
				registeredEvent.SetFired(true);
			}
			return string.Empty;

		case GameEvent.ACTION_SET_CURSOR:
			registeredEvent.SetFired(true);
			mReg.game.ScrollCursorTo(registeredEvent.GetCoord());
			return string.Empty;
			
		case GameEvent.ACTION_START_NEXT_SCENARIO:
			// Not marked fired. Setting this state makes CheckEvent record the win and queue the
			// won actions, but it shows no success screen.
			scenarioState = STATE_WON_AND_AUTO_START_NEXT;
			return string.Empty;
			
		case GameEvent.ACTION_SPAWN_RANDOM_ALLY:
			SpawnCharacter(Faction.ALLY, registeredEvent);
			registeredEvent.SetFired(true);
			return string.Empty;
		
		case GameEvent.ACTION_SPAWN_RANDOM_ENEMY:
			SpawnCharacter(Faction.ENEMY, registeredEvent);
			registeredEvent.SetFired(true);
			return string.Empty;
			
		default:
			return string.Empty;
		}
	}
	
	/// <summary>
	/// The event's name field holds a number: the highest index allowed into the scenario's spawn
	/// class list, clamped to the last entry. For example, "5" with three class ids becomes index
	/// 2, and a random entry from 0 to 2 is drawn. A non-numeric name throws before the try block,
	/// so the caller does not mark the event fired.
	/// </summary>
	private void SpawnCharacter(int faction, GameEvent currEvent) {
		int pIdx = int.Parse(currEvent.GetCharName());
		byte[] classIds = mReg.sm.GetSpawnClassIds();
		pIdx = Mathf.Min(pIdx, classIds.Length-1);
		byte classId = classIds[Randomizer.getInt(0,pIdx)];
		
		int lvl = currEvent.GetNumber();
		int eliteLvl = 0;
		
		// An event level of 0 means the spawned character takes the ally pool's average level.
		if (lvl == 0) {
			lvl = mReg.allyPool.GetAverageLvl();
		}
		// The elite chance grows with level: a draw up to lvl*2 makes the character elite. Level
		// 10 accepts draws 1 through 20, and level 50 or higher accepts the whole requested 1..100
		// range.
		if (Randomizer.getInt(1,100) <= lvl*2) {
			eliteLvl = 1;
		}
		
		try {
			Char ch = CharFactory.Create(mReg,false,classId,lvl,string.Empty,currEvent.GetCoord().GetX(),currEvent.GetCoord().GetY(),faction,false,eliteLvl,false,true);
			if (faction == Faction.ALLY) {
				// A new ally changes the order in which allies are stepped through, so the game is
				// told to rebuild that list.
				mReg.game.SetNextAllyListResetRequired();
			}
			
			mReg.charList.Add(ch);
		} catch {}
	}
	
	/// <summary>
	/// Handles position rules checked at the start of a turn. Each case fires only when the
	/// required character stands on the event's coordinate at that moment. Until then the event
	/// stays unfired and is checked again on every turn start.
	/// </summary>
	private string HandleEventTurnStarted(GameEvent currEvent, GameEvent registeredEvent) {
		Char ch = null;

		switch (registeredEvent.GetActionType()) {
		case GameEvent.ACTION_TALK_AFTER_POSITION_REACHED:
			ch = mReg.charList.GetCharByName(registeredEvent.GetCharName());
			if (ch != null && registeredEvent.GetCoord().Equals(ch.GetXY())) {
				ActionTalk(registeredEvent);
				return string.Empty;
			}
			break;
			
		case GameEvent.ACTION_SET_POOL_FLAG_AFTER_POSITION_REACHED:
			// Any ally standing on the coordinate becomes a pool character, whatever the event's
			// name field holds.
			ch = mReg.charList.Get(registeredEvent.GetCoord());
			if (ch != null && ch.IsAlly()) {
				registeredEvent.SetFired(true);
				ch.SetPoolCharacter(true);
			}

			break;
			
		case GameEvent.ACTION_SCEN_WON_AFTER_POSITION_REACHED:
			ch = mReg.charList.Get(registeredEvent.GetCoord());
			if (ch != null) {
				// Both the tile and the first name must match, so a different character on the
				// target tile does not win the scenario.
				if (registeredEvent.GetCharName().Equals(ch.GetFirstName())) {
					scenarioState = STATE_WON;
					registeredEvent.SetFired(true);
					return ch.GetFirstName() + " reached ("+ch.GetX()+","+ch.GetY()+").";
				}
			}
			break;
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Handles rules tied to the end of a turn. The talk and mark rules compare their number with
	/// the number carried by the ending event, and the other rules compare with the turn counter.
	/// If no case returns early, a last check declares the win when every opponent is gone. That
	/// win does not mark any registered event fired.
	/// </summary>
	private string HandleEventTurnEnded(GameEvent currEvent, GameEvent registeredEvent) {
		Char ch = null;

		switch (registeredEvent.GetActionType()) {
		case GameEvent.ACTION_TALK:
			if (currEvent.GetNumber() == registeredEvent.GetNumber()) {
				ActionTalk(registeredEvent);
				return string.Empty;
			}
			break;
			
		case GameEvent.ACTION_MARK_AS_HUNTED:
			if (currEvent.GetNumber() == registeredEvent.GetNumber()) {
				ActionMarkAsPrimaryTarget(registeredEvent);
				return string.Empty;
			}
			break;
			
		case GameEvent.ACTION_SCEN_WON:
			if (registeredEvent.GetNumber() == turn) {
				// A survival win needs at least one ally on the map or one the ally pool can still
				// activate.
				if ((mReg.charList.GetNoOfAllies() != 0) || (mReg.allyPool.IsAnyCharActivailable())) {
					scenarioState = STATE_WON;
					registeredEvent.SetFired(true);
					if (turn == 1) {
						return "None";
					}
					else {
						return "Your army survived for "+turn+" turns.";
					}
				}
			}
			break;

		case GameEvent.ACTION_SCEN_LOSS_AFTER_POSITION_REACHED:
			ch = mReg.charList.GetCharByName(registeredEvent.GetCharName());
			if (ch != null) {
				if (registeredEvent.GetCoord().Equals(ch.GetXY())) {
					scenarioState = STATE_LOST;
					registeredEvent.SetFired(true);
					return ch.GetFirstName() + " reached ("+ch.GetX()+","+ch.GetY()+").";
				}
			}
			break;
			
		case GameEvent.ACTION_SCEN_LOSS:
			if (registeredEvent.GetNumber() == turn) {
				ch = mReg.charList.GetCharByName(registeredEvent.GetCharName());
				// The loss applies if the named character is not on the map or still has HP above
				// 0, which means it was not defeated in time.
				if ((ch == null) || (ch.GetHP() > 0)) {
					scenarioState = STATE_LOST;
					registeredEvent.SetFired(true);
					return registeredEvent.GetCharName() + " undefeated after "+turn+" turns.";
				}
			}
			break;
			
		case GameEvent.ACTION_ACTIVATE_ALLY:
			if (registeredEvent.GetNumber() == turn) {
				ActionActivateAlly(registeredEvent);
				return string.Empty;
			}
			break;
			
		case GameEvent.ACTION_ACTIVATE_ENEMY_OR_NEUTRAL:
			if (registeredEvent.GetNumber() == turn) {
				ActionActivateEnemy(registeredEvent);
				return string.Empty;
			}
			break;
		}
		
		if (CheckAllOpponentsDead()) {
			scenarioState = STATE_WON;
			return "All opponents defeated.";
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Handles rules triggered when a character is killed. Name rules compare with the killed
	/// character's name in the kill event. Number rules compare with the number the kill event
	/// carries.
	/// </summary>
	private string HandleEventKill(GameEvent currEvent, GameEvent registeredEvent) {
		switch (registeredEvent.GetActionType()) {
		case GameEvent.ACTION_TALK:
			if (registeredEvent.GetCharName().Equals(currEvent.GetCharName())) {
				ActionTalk(registeredEvent);
				return string.Empty;
			}
			break;
			
		case GameEvent.ACTION_SCEN_WON:
			if (registeredEvent.GetCharName().Equals(currEvent.GetCharName())) {
				scenarioState = STATE_WON;
				registeredEvent.SetFired(true);
				return "You have defeated "+currEvent.GetCharName()+".";
			}
			// Number 1 turns the event into a win once every enemy is dead, no matter who the
			// victim was.
			if (registeredEvent.GetNumber() == 1) {
				if (CheckAllEnemiesDead()) {
					scenarioState = STATE_WON;
					registeredEvent.SetFired(true);
					return "You defeated all enemies.";
				}
			}
			break;
			
		case GameEvent.ACTION_SCEN_LOSS_ALL_DEFEATED:
			// The event number picks a faction. The scenario is lost once that faction has no
			// members left on the map.
			if (registeredEvent.GetNumber() == currEvent.GetNumber()) {
				if (mReg.charList.GetNoOfFactionMembers(currEvent.GetNumber()) == 0) {
					scenarioState = STATE_LOST;
					registeredEvent.SetFired(true);
					return "Faction "+Faction.GetName(currEvent.GetNumber())+" was defeated.";
				}
			}
			break;
			
		case GameEvent.ACTION_SCEN_LOSS:	// e.g. princess
			if (registeredEvent.GetCharName().Equals(currEvent.GetCharName())) {
				scenarioState = STATE_LOST;
				registeredEvent.SetFired(true);
				return currEvent.GetCharName()+" was defeated.";
			}
			if (registeredEvent.GetNumber() == currEvent.GetNumber()) {
				scenarioState = STATE_LOST;
				registeredEvent.SetFired(true);
				return currEvent.GetCharName()+" was defeated.";
			}
			break;
			
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Runs the campaign actions attached to a scenario win. CheckEvent reaches these through the
	/// command queue, so they run after any queued dialogs and result screens.
	/// </summary>
	public void HandleEventScenarioWon(GameEvent registeredEvent) {	// Campaign Actions (separate private queue since commands should survive camp breaks)
		switch (registeredEvent.GetActionType()) {
		case GameEvent.ACTION_SET_POOL_FLAG:
			ActionSetPoolFlagAlly(registeredEvent);
			break;
			
		case GameEvent.ACTION_FORCE_SET:
			ActionForceSetChar(registeredEvent);
			break;
		
		case GameEvent.ACTION_TALK:
			mReg.mgrSound.FadeToDialogMusic();
			ActionTalk(registeredEvent);
			break;
			
		case GameEvent.ACTION_ADD_ITEM_TO_INVENTORY:
			ActionAddItemToInventory(registeredEvent);
			break;
			
		case GameEvent.ACTION_ADD_GOLD:
			ActionAddGold(registeredEvent);
			break;
			
		case GameEvent.ACTION_DEACTIVATE_CHAR:
			ActionDeactivateChar(registeredEvent);
			break;		
		
		case GameEvent.ACTION_ADD_HIRABLE_MERC:
			CampaignRecord camp = mReg.cmps.GetCampaignRecord(mReg.sm.GetCampaignId());
			camp.AddHirableMerc((byte)registeredEvent.GetNumber());
			// Unlocked class names are joined into one line. For example, two mercenaries in the
			// same win give "A and B".
			if (newClassAvailable.Length == 0) {
				newClassAvailable = CharFactory.GetCharClassSpecification(mReg,(byte)registeredEvent.GetNumber()).className;
			}
			else {
				newClassAvailable = newClassAvailable + " and " + CharFactory.GetCharClassSpecification(mReg,(byte)registeredEvent.GetNumber()).className;
			}
			break;
		}
	}
	
	/// <summary>
	/// The ally pool is searched before the map, so a reserve character with the same name takes
	/// priority.
	/// </summary>
	private void ActionMarkAsPrimaryTarget(GameEvent registeredEvent) {
		Char ch = mReg.allyPool.GetCharByName(registeredEvent.GetCharName());
		if (ch == null) {
			ch = mReg.charList.GetCharByName(registeredEvent.GetCharName());
		}
		if (ch != null) {
			ch.SetAgg(Char.AGG_FIGHT_TO_THE_DEATH);
			registeredEvent.SetFired(true);
		}
	}
	
	/// <summary>
	/// The event is marked fired even when activation fails. The error shows once in a message box
	/// and is not retried.
	/// </summary>
	private void ActionActivateAlly(GameEvent registeredEvent) {
		Char ch = mReg.allyPool.GetCharByName(registeredEvent.GetCharName());
		int result = mReg.allyPool.Activate(ch, currLandscape, registeredEvent.GetCoord());
		if (result != CharPool.ACT_OK) {
			mReg.game.ShowMessageBox("Error","Activation error for "+registeredEvent.GetCharName()+": "+mReg.allyPool.GetErrorText(result), null);
		}
		registeredEvent.SetFired(true);
	}
	
	private void ActionActivateRandomAlly(GameEvent registeredEvent) {
		int size = mReg.allyPool.GetSize();
		// With an empty pool the event stays unfired, so a later matching event can try again.
		if (size <= 0) return;	// pool is depleted, no more reserve characters

		int rndI = Randomizer.getInt(0,size-1);
		
		try {
			Char ch = mReg.allyPool.GetChar(rndI);
			int result = mReg.allyPool.Activate(ch, currLandscape, registeredEvent.GetCoord());
			if (result != CharPool.ACT_OK) {
				mReg.game.ShowMessageBox("Error","Activation error for "+registeredEvent.GetCharName()+": "+mReg.allyPool.GetErrorText(result), null);
			}
			registeredEvent.SetFired(true);
		}
		catch {}
	}
	
	/// <summary>
	/// Places an enemy or neutral from the enemy pool onto the event's tile. Whoever stands there
	/// is first cleared: pool and key characters go back to the reserve of their own side, and
	/// anyone else is discarded. A name not found in the enemy pool leaves the event unfired.
	/// </summary>
	private void ActionActivateEnemy(GameEvent registeredEvent) {
		Char ch = mReg.enemyPool.GetCharByName(registeredEvent.GetCharName());
		if (ch == null) return;
		
		Char chOnPos = mReg.charList.Get(registeredEvent.GetCoord());
		if (chOnPos != null) {
			if (chOnPos.IsPoolCharacter() || chOnPos.IsKeyChar()) {// move to reserve instead of discard
				if (chOnPos.IsAlly()) {
					mReg.allyPool.Add(chOnPos);
				}
				else {
					mReg.enemyPool.Add(chOnPos);
				}
			}
			else {
				chOnPos.Discard();
			}
			mReg.charList.Remove(chOnPos);
		}
		
		mReg.enemyPool.ForceActivate(ch, registeredEvent.GetCoord());
		
		registeredEvent.SetFired(true);
	}
	
	/// <summary>
	/// Only characters on the map are affected. Pool allies go back to the ally pool, other allies
	/// are removed and discarded, and every non-ally goes back to the enemy pool.
	/// </summary>
	private void ActionDeactivateChar(GameEvent registeredEvent) {
		Char ch = mReg.charList.GetCharByName(registeredEvent.GetCharName());
		if (ch != null) {
			
			if (ch.IsAlly()) {
				
				if (ch.IsPoolCharacter()) {
					mReg.allyPool.Deactivate(ch);
				}
				else {
					mReg.charList.Remove(ch);
					ch.Discard();
				}
			}
			else {
				mReg.enemyPool.Deactivate(ch);
			}
			
			registeredEvent.SetFired(true);
		}
	}
	
	/// <summary>
	/// Makes sure the named character ends up on the event's tile. A different occupant is first
	/// evicted, using the same reserve-or-discard rule as enemy activation. A named character
	/// already on the map is moved there and gets its turn back. Otherwise the ally pool is
	/// searched first, then the enemy pool.
	/// </summary>
	private void ActionForceSetChar(GameEvent registeredEvent) {
		string charName = registeredEvent.GetCharName();
		
		Coord crd = registeredEvent.GetCoord();
		
		Char ch = mReg.charList.Get(crd);
		
		if (ch != null) {	// kick char first
			if (!ch.GetFirstName().Equals(charName)) {
				if (ch.IsPoolCharacter() || ch.IsKeyChar()) {	// move to reserve instead of discard
					if (ch.IsAlly()) {
						mReg.allyPool.Add(ch);
					}
					else {
						mReg.enemyPool.Add(ch);
					}
				}
				else {
					ch.Discard();
				}
				mReg.charList.Remove(ch);
			}
		}
		
		ch = mReg.charList.GetCharByName(charName);
		if (ch != null) {
			ch.SetFinishedTurn(false);
			
			if (ch.GetXY().Equals(crd)) {
				return;
			}
			else {
				ch.SetXY(crd.GetX(),crd.GetY());
				return;
			}
		}
		
		if (ch == null) {
			ch = mReg.allyPool.GetCharByName(registeredEvent.GetCharName());
			mReg.allyPool.ForceActivate(ch, crd);
		}
		
		if (ch == null) {
			ch = mReg.enemyPool.GetCharByName(registeredEvent.GetCharName());
			mReg.enemyPool.ForceActivate(ch, crd);
		}
	}
	
	/// <summary>
	/// Number 1 makes the named character a pool ally who joins the party. Any other number clears
	/// the pool flag and unequips everything first, so the items are not lost when the character
	/// leaves. The faction is set to ally in both cases.
	/// </summary>
	private void ActionSetPoolFlagAlly(GameEvent registeredEvent) {
		Char ch = mReg.charList.GetCharByName(registeredEvent.GetCharName());
		if (ch == null) {
			mReg.game.ShowMessageBox("Error","ACTION_SET_POOL_FLAG: Couldn't find character named "+registeredEvent.GetCharName(), null);
		}
		else {
			ch.SetFaction(Faction.ALLY);
			ch.SetPoolCharacter(registeredEvent.GetNumber() == 1 ? true : false);
			ch.spmMiniList.SortLvAsc();
			if (registeredEvent.GetNumber() == 1) {
				mReg.game.DisplayMessage(ch.GetFirstName() + " joins the party.",2f);
			}
			else {
				mReg.game.DisplayMessage(ch.GetFirstName() + " leaves the party.",2f);
				
				mReg.items.UnequipAll(ch);	// don't lose any items!
			}
			
			registeredEvent.SetFired(true);
		}
	}
	
	/// <summary>
	/// The dialog is queued on the command queue. Setting the postpone flag makes the current
	/// CheckEvent pass stop and defer the rest.
	/// </summary>
	private void ActionTalk(GameEvent registeredEvent) {
		mReg.cmdQueue.ActionTalk(registeredEvent.GetDataArray());

		flagPostponeRemainingEvents = true;
		registeredEvent.SetFired(true);
	}
	
	/// <summary>
	/// The event's coordinate encodes the item: X is the item type and Y its level, each cast to a
	/// byte. The item in the matching slot is unequipped first and its cost refunded, then the new
	/// item is equipped. The map, the ally pool and the enemy pool are searched in that order.
	/// </summary>
	private void ActionEquipItem(GameEvent registeredEvent) {
		Char ch = mReg.charList.GetCharByName(registeredEvent.GetCharName());
		if (ch == null) {
			ch = mReg.allyPool.GetCharByName(registeredEvent.GetCharName());
		}
		if (ch == null) {
			ch = mReg.enemyPool.GetCharByName(registeredEvent.GetCharName());
		}
		
		if (ch != null) {
			byte itemType = (byte)registeredEvent.GetCoord().GetX();
			byte itemLvl = (byte)registeredEvent.GetCoord().GetY();
			
			mReg.items.UnequipItem(ch, ch.equipment[mReg.items.GetItemSlotForItemType(itemType)].type, ch.equipment[mReg.items.GetItemSlotForItemType(itemType)].lvl);	// refund old item
			mReg.items.EquipItem(ch, itemType, itemLvl);	// give new one
			
			registeredEvent.SetFired(true);
		}
	}
	
	/// <summary>
	/// Uses the same encoding as item equipping: the coordinate's X is the item type and Y is its
	/// level.
	/// </summary>
	private void ActionAddItemToInventory(GameEvent registeredEvent) {
		mReg.items.AddItemToInventory((byte)registeredEvent.GetCoord().GetX(), (byte)registeredEvent.GetCoord().GetY());
	}
	
	private void ActionAddGold(GameEvent registeredEvent) {
		Char.IncGold(registeredEvent.GetNumber());
	}
	
	public bool IsNewClassAvailableForHire() {
		return (!(newClassAvailable.Length == 0));
	}
	
	public int GetSpawnProbabilityDegeneration() {
		return currScenario.spawnProbabilityDegenerationAfterDeath;
	}
}

using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Central game flow: bottom button modes, panel switching, turn order, scenario start and finish,
/// and save slots.
/// </summary>
public class GameService
{
	// some frquently used constants
	private const int START_SCENARIO = 1;

	// button modes
	public const int MODE_NONE = 0;
	public const int MODE_NEXT_ALLY = 1;
	public const int MODE_CANCEL = 2;
	public const int MODE_CLOSE = 3;
	public const int MODE_HURRY_UP = 4;

	// number of accomplished scenarios which can be played without the full version
	private const int NO_FREE_TO_PLAY = 8;

	// the system registry of the game
	private SystemRegistry mReg;

	// flag is set, if an it is the user's turn and actions on the battlefield can be taken
	private bool flagUserTurn;
	// decides if all avaiable allies or an alternative container is used for next unit cycles
	private bool bHurryUpMode;

	// resets the next ally cycle which comprises allies and barracks;
	// is called when new chars are activated or barracks are destroyed; otherwise all non-hurry-up turns would be reset
	private bool nextAllyListResetRequired;

	// holds the origin position of the cursor which is taken after an ally AI moveing action has finished
	private Coord cHurryUpCursorCoord;
	// a container which holds already loaded materials (used for building textures)
	private System.Collections.Hashtable materialCache;

	// the array of coordinates which are used to find the next ally
	private CoordList nextAllyList;
	// the enumerator which runs through next ally array
	private System.Collections.IEnumerator nextAllyListEnumer;

	// the game buttons which are accessible from any screen
	private Button btnMenu;
	private Button btnNextAlly;
	private Button btnCancel;
	private Button btnClose; //exit characters panel button
	private Button btnHurryUp;
	public Button btnMagnify;
	public Button btnMinify;

	// text objects for debug
	private FontHP textGridPosition;
	private FontHP textUsedSPM;

	// the game panels
	public PanelQuickInfo panelQuickInfo;
	private PanelAction actionPanel;
	private PanelDecisionPoint decisionPanel;

	public PanelCharPool panelCharPool;
	public PanelItemMerchant panelItemMerchant;
	public PanelMissionDescription panelMissionDescription;
	public PanelMissionResult panelMissionResult;
	public PanelCampaign panelCampaign;
	public PanelOptions panelOptions;
	public PanelCharacterStats panelCharacterStats;
	public PanelCharacterInv panelCharacterInv;
	public PanelCharacterSkills panelCharacterSkills;
	public PanelItemEquipping panelItemEquipping;
	public PanelItemManager panelItemManager;
	public PanelMercenaryMarket panelMercenaryMarket;
	public PanelImport panelImport;
	public PanelLoadSave panelLoadSave;

	// the dialog boxes
	public DlgYesNo dlgYesNo;
	public DlgMessage dlgMessage;
	public MessageDisplayer messageDisplayer;
	private PanelMainMenu mainMenu;

	// the sprite of the game logo
	private ScreenSprite gameLogo;
	public PanelScenarioSelection panelScenarioSelection;

	// holds the mode of the game buttons
	// you should use the SetButtonMode method if you need to change the mode
	private int buttonMode;

	public UnityEngine.Camera hudCamera;
	// z=0
	public UnityEngine.Camera orthoCamera;
	// clipping area in scrolllist

	public ScrollListCamera scrollListCamera;

	// remembers the last game grid position where the cursor was placed, if user taps on screen
	public Coord previouslyTappedGridPos;
	public bool flagMainUpdateBlocked;
	public bool flagCharPanelBlock;
	private string currCampaignId;
	private FontBasic fullVersionTag;

	public bool isBusy = false;
	// dummy for loading sequence; is set in LateUpdate when camera move is started; reset in update (when camera move is completed)

	//flag is set to identify whether user input can be processed on the bg
	public bool isBattlefieldInputActive = true;
	public bool isScrollListInputActive = true;
	public bool isCharPanelInputActive = true;

	// id of the scenario which should be loaded after end of current scenario
	public int nextScenId = START_SCENARIO;

	// Constructor

	public GameService(SystemRegistry reg, FontHP _textGridPosition, FontHP _textUsedSPM, UnityEngine.Camera _hudCamera, UnityEngine.Camera _orthoCamera, ScrollListCamera _scrollListCamera, PanelQuickInfo _quickInfoPanel, PanelAction _actionPanel, PanelDecisionPoint _decisionPanel, PanelCharPool _panelCharPool,
		PanelItemMerchant _panelItemMerchant, PanelMissionDescription _panelMissionDescription, PanelMissionResult _panelMissionResult, PanelCampaign _panelCampaign, PanelOptions _panelOptions, PanelCharacterStats _panelCharacterStats, PanelCharacterInv _panelCharacterInv, PanelCharacterSkills _panelCharacterSkills, PanelItemEquipping _panelItemEquipping, PanelItemManager _panelItemManager,
		PanelMercenaryMarket _panelMercenaryMarket, DlgYesNo _dlgYesNo, DlgMessage _dlgMessage, PanelImport _panelImport, PanelLoadSave _panelLoadSave, MessageDisplayer _messageDisplayer, PanelMainMenu _mainMenu, ScreenSprite _gameLogo, PanelScenarioSelection _panelScenarioSelection, FontBasic _fullVersionTag)
	{
		mReg = reg;
		flagUserTurn = true; // to initiate with true, user turn needs to react first - otherwise no task bar is initiated
		bHurryUpMode = false;
		cHurryUpCursorCoord = new Coord();
		materialCache = new System.Collections.Hashtable();
		// next ally
		nextAllyList = new CoordList();
		nextAllyListEnumer = null;
		// members
		textGridPosition = _textGridPosition;
		textUsedSPM = _textUsedSPM;
		hudCamera = _hudCamera;
		orthoCamera = _orthoCamera;
		scrollListCamera = _scrollListCamera;
		panelQuickInfo = _quickInfoPanel;
		actionPanel = _actionPanel;
		decisionPanel = _decisionPanel;
		panelCharPool = _panelCharPool;
		panelItemMerchant = _panelItemMerchant;
		panelMissionDescription = _panelMissionDescription;
		panelMissionResult = _panelMissionResult;
		panelCampaign = _panelCampaign;
		panelOptions = _panelOptions;
		panelCharacterStats = _panelCharacterStats;
		panelCharacterInv = _panelCharacterInv;
		panelCharacterSkills = _panelCharacterSkills;
		panelItemEquipping = _panelItemEquipping;
		panelItemManager = _panelItemManager;
		panelMercenaryMarket = _panelMercenaryMarket;
		dlgYesNo = _dlgYesNo;
		dlgMessage = _dlgMessage;
		panelImport = _panelImport;
		panelLoadSave = _panelLoadSave;
		messageDisplayer = _messageDisplayer;
		mainMenu = _mainMenu;
		gameLogo = _gameLogo;
		panelScenarioSelection = _panelScenarioSelection;
		fullVersionTag = _fullVersionTag;
		previouslyTappedGridPos = new Coord();
	}

	public void AssignButtons(Button _btnMenu, Button _btnNextAlly, Button _btnCancel, Button _btnClose, Button _btnHurryUp, Button _btnMagnify, Button _btnMinify)
	{
		btnMenu = _btnMenu;
		btnNextAlly = _btnNextAlly;
		btnCancel = _btnCancel;
		btnClose = _btnClose;
		btnHurryUp = _btnHurryUp;
		btnMagnify = _btnMagnify;
		btnMinify = _btnMinify;
	}

	// Methods


	public void InitSubEngines(TileGrid tileGrid)
	{
		// The button mode and the next-ally reset are applied even without a grid. Engines are
		// created only when a grid exists.
		mReg.game.SetButtonMode(MODE_NEXT_ALLY);
		mReg.game.SetNextAllyListResetRequired();
		if (tileGrid != null)
		{
			textGridPosition.SetText("(" + mReg.cursor.GetX() + "," + mReg.cursor.GetY() + ")");
			mReg.ce = new EngineCharacter(mReg);
			// the ai engine
			mReg.ee = new EngineAI(mReg);
			// for structuring tile selections (textures)
			mReg.mat = new ManagerActionTiles(mReg);
			// a manager which manages the current user decision making on the battlefield
			mReg.action = new ManagerAction(mReg, actionPanel);
			// the effect list which manages and runs objects of Effect type
			mReg.effects = new EffectList();
		}
	}

	public void SetFullVersionTag(bool flagFullVersion)
	{
		// The shown tag is the literal with every digit removed.
		Regex regNum = new Regex("[0-9]");
		fullVersionTag.Init(mReg, mReg.game.orthoCamera);
		// watermark emblem
		if (flagFullVersion)
		{
			if (GameConfiguration.IS_LITE_VERSION)
			{
				fullVersionTag.SetText(regNum.Replace("1321L235i63t144e574 5678V25e574r568s24i457o285n96", string.Empty));
			}
			else
			{
				fullVersionTag.SetText(regNum.Replace("1321F235u63l144l574 5678V25e574r568s24i457o285n96", string.Empty));
			}
		}
		else
		{
			fullVersionTag.SetText(string.Empty);
		}
		fullVersionTag.SetPosition(fullVersionTag.GetCenterX(), 0.001f, -1.1f);
		// Main menu entries are rebuilt, and the menu is redrawn only if it is visible.
		mainMenu.ResetMenuItems();
		if (mainMenu.IsActive())
		{
			mainMenu.Show(mReg, CallbackMainMenu);
		}
	}

	// buttons

	public void SetButtonMode(int mode)
	{
		// Each mode shows exactly one bottom button, and MODE_NONE shows none. An unknown mode is
		// stored but leaves the buttons as they are.
		buttonMode = mode;
		switch (mode)
		{
			case MODE_NONE:
				btnMenu.gameObject.SetActive(false);
				btnNextAlly.gameObject.SetActive(false);
				btnCancel.gameObject.SetActive(false);
				btnClose.gameObject.SetActive(false);
				btnHurryUp.gameObject.SetActive(false);
				break;
			case MODE_NEXT_ALLY:
				btnMenu.gameObject.SetActive(true);
				btnNextAlly.gameObject.SetActive(true);
				btnCancel.gameObject.SetActive(false);
				btnClose.gameObject.SetActive(false);
				btnHurryUp.gameObject.SetActive(false);
				break;
			case MODE_CANCEL:
				btnMenu.gameObject.SetActive(false);
				btnNextAlly.gameObject.SetActive(false);
				btnCancel.gameObject.SetActive(true);
				btnClose.gameObject.SetActive(false);
				btnHurryUp.gameObject.SetActive(false);
				break;
			case MODE_CLOSE:
				btnMenu.gameObject.SetActive(false);
				btnNextAlly.gameObject.SetActive(false);
				btnCancel.gameObject.SetActive(false);
				btnClose.gameObject.SetActive(true);
				btnHurryUp.gameObject.SetActive(false);
				break;
			case MODE_HURRY_UP:
				btnMenu.gameObject.SetActive(false);
				btnNextAlly.gameObject.SetActive(false);
				btnCancel.gameObject.SetActive(false);
				btnClose.gameObject.SetActive(false);
				btnHurryUp.gameObject.SetActive(true);
				break;
		}
	}

	public int GetButtonMode()
	{
		return buttonMode;
	}

	public bool IsNextAllyMode()
	{
		return buttonMode == MODE_NEXT_ALLY;
	}

	public bool IsCancelMode()
	{
		return buttonMode == MODE_CANCEL;
	}

	public bool IsHurryUpMode()
	{
		return buttonMode == MODE_HURRY_UP;
	}

	public Material GetMaterialByName(string name)
	{
		// Every requested name is cached, including a null from Resources.Load, so a missing
		// material is looked up only once.
		if (materialCache.ContainsKey(name))
		{
			return (Material)materialCache[name];
		}
		else
		{
			Material obj = (Material)Resources.Load(name, typeof(Material));
			materialCache.Add(name, obj);
			return obj;
		}
	}

	// messages and dialog boxes

	public void ShowMessageBox(string title, string text, GUICallbackDelegate callbackCloseMessageBox = null)
	{
		dlgMessage.Show(mReg, title, text, callbackCloseMessageBox);
	}

	public void ShowMessageBox(string title, string text, int color, GUICallbackDelegate callbackCloseMessageBox = null)
	{
		dlgMessage.Show(mReg, title, text, color, callbackCloseMessageBox);
	}

	public void DisplayMessage(string message, float seconds)
	{
		// Messages are dropped in the camp scenario. IAP messages use DisplayIAPMessage and always
		// show.
		if (mReg.cmps.IsCampScenario(mReg.sm.GetScenId()))
		{
			return;
		}
		messageDisplayer.AddToQueue(message, seconds);
	}

	public void DisplayIAPMessage(string message, float seconds)
	{
		messageDisplayer.AddToQueue(message, seconds);
	}


	// little helpers

	public CampaignRecord Cmp()
	{
		return mReg.cmps.GetCampaignRecord(mReg.sm.GetCampaignId());
	}


	// game movements: end turn, set state

	public void SetFlagUserTurn(bool flag)
	{
		flagUserTurn = flag;
	}

	public bool IsUserTurn()
	{
		return flagUserTurn;
	}

	/// <summary>
	/// Order matters here: ally turn flags are cleared first, then the turn-start event runs, then
	/// the enemy and neutral AI turns, then the cleanup that hands the turn back.
	/// </summary>
	public void ExecuteEndOfUserTurn()
	{
		SetFlagUserTurn(false);
		mReg.charList.SetFinishedTurnFlag(Faction.ALLY, false);
		SetButtonMode(MODE_HURRY_UP);
		// A failing event check is ignored, so the AI turns still run.
		try
		{
			mReg.sm.CheckEvent(new GameEvent(GameEvent.EVT_TURN_STARTED, GameEvent.ACTION_NONE, string.Empty, mReg.sm.GetTurnNo(), GameEvent.IGNORE_COORD, null));
		}
		catch
		{
		}
		mReg.cmdQueue.ExecuteAITurn(Faction.ENEMY);
		mReg.cmdQueue.ExecuteAITurn(Faction.NEUTRAL);
		mReg.cmdQueue.EndAITurnsCleanup();
	}

	// cursor movements

	// helper which just sets the cursor position and results in immediate cursor placement. Attention: Only use it, if you are sure about the outcome. Other wise, use MoveCursorTo
	public void SetCursorPosition(int destX, int destY)
	{
		mReg.cursor.SetXY(destX, destY);
	}

	// this method should be preferred; use it to move the camera only, if the destination is outside of view
	public void ScrollCursorTo(Coord dest)
	{
		// not smooth but ok
		mReg.cursor.SetXY(dest.GetX(), dest.GetY());
		if (!bHurryUpMode)
		{
			mReg.camera.SetGridPositionCentred(mReg.cursor.GetX(), mReg.cursor.GetY());
		}
	}

	public void SetNextAllyListResetRequired()
	{
		nextAllyListResetRequired = true;
	}

	// this method is the preferred method in menu screens: use it to move cursor only: no camera scrolling; clipping area might be left
	public void MoveCursorTo(Coord dest)
	{
		int destX = dest.GetX();
		int destY = dest.GetY();
		// exit, if cursor is already at destination (rare case: unsafe)
		if (mReg.cursor.GetX() == destX && mReg.cursor.GetY() == destY)
		{
			return;
		}
		// exit, if in hurry up mode: speed is key in case of many AI actions
		if (bHurryUpMode)
		{
			SetCursorPosition(destX, destY);
			return;
		}
		int oldXPos = mReg.cursor.GetX();
		int oldYPos = mReg.cursor.GetY();
		if (!dest.Equals(oldXPos, oldYPos))
		{
			mReg.cursor.MoveToXY(dest.GetX(), dest.GetY(), GameConfiguration.CURSOR_MOVE_SPEED);
		}
	}

	public bool IsSameGridPosTappedAgain()
	{
		return mReg.cursor.GetXY().Equals(previouslyTappedGridPos);
	}

	/// <summary>
	/// Treasure info formats: "G&lt;amount&gt;" gives fixed gold, "R..." gives random gold or an
	/// item, and "&lt;type&gt;#&lt;level&gt;" gives a specific item.
	/// </summary>
	public void CheckOccupiedTreasures()
	{
		ObjList treasuresToBeRemoved = new ObjList(mReg);
		System.Collections.IEnumerator e = mReg.objList.GetEnumerator();
		while (e.MoveNext())
		{
			Obj o = (Obj)e.Current;
			if (o.GetType() != Obj.TYPE_TREASURE)
			{
				continue;
			}
			Char captor = mReg.charList.Get(o.GetXY());
			if (captor != null && captor.IsAlly())
			{
				string txtRes = string.Empty;
				// gold
				if (o.GetInfo().StartsWith("G"))
				{
					// The text after "G" must be a plain integer. For example, "G150" gives 150
					// gold.
					int g = int.Parse(o.GetInfo().Substring(1));
					Char.IncGold(g);
					txtRes = g + " Gold";
				}
				else if (o.GetInfo().StartsWith("R"))
				{
					// random
					if (Randomizer.getInt(0, 2) == 0)
					{
						// gold
						int g = Randomizer.getInt(20, 20 + mReg.sm.GetSpawnLvl() * 8);
						// Random gold ranges from 20 up to 20 + spawn level * 8. At spawn level 5
						// that is from 20 to 60.
						Char.IncGold(g);
						txtRes = g + " Gold";
					}
					else
					{
						// item
						Item reward = mReg.items.GetRandomItem(null, mReg.sm.GetSpawnLvl(), mReg.sm.GetSpawnLvl() + 2);
						mReg.items.AddItemToInventory(reward.type, reward.lvl);
						txtRes = reward.name;
					}
				}
				else
				{
					// Type and level must each fit in a byte and be separated by "#". For example,
					// "3#2" gives item type 3 at level 2.
					int hashPos = o.GetInfo().IndexOf("#");
					byte itemType = System.Byte.Parse(o.GetInfo().Substring(0, hashPos));
					byte itemLvl = System.Byte.Parse(o.GetInfo().Substring(hashPos + 1));
					Item item = mReg.items.GetItem(itemType, itemLvl);
					if (item == null)
					{
						// An unknown item leaves the treasure on the map with no message.
						continue;
					}
					mReg.items.AddItemToInventory(item.type, item.lvl);
					txtRes = item.name;
				}
				DisplayMessage("Treasure: " + txtRes, 2.0f);
				// Collected treasures are only remembered here and removed in a second pass, so
				// objList is not changed while it is being enumerated.
				treasuresToBeRemoved.Add(o);
			}
		}

		// removing occupied treasures from list of treasures
		e = treasuresToBeRemoved.GetEnumerator();
		while (e.MoveNext())
		{
			Obj o = (Obj)e.Current;
			mReg.objList.Remove(o); // be careful: never invoke this method, if you are iterating over the same list!!!
		}
	}

	// game state checks

	public void RecalculateWalkingPathForSelectedChar(Char defeatedChar)
	{
		// recalc walking area, if someone is defeated, who is relevant for the current path
		// abort, if it is either not user's turn or the state is not ActionState.SELECTED
		if (!IsUserTurn() || mReg.action.GetUIState() == ManagerAction.UI_STATE_START)
		{
			return;
		}
		// abort, if the path tiles would be not affected by a cleanup
		// a tile cleanup is only necessary, if the killed char is close to current char
		// the distance of two chars can be calculated as the sum of the distances of the separate coordinates
		if (defeatedChar.GetDistance(mReg.ce.GetActionCharOrigCoord()) > mReg.ce.GetActionChar().GetMovRange())
		{
			return;
		}
		// can be done without care
		try
		{
			// Errors while redrawing the movement tiles are ignored.
			mReg.mat.UpdateMovementRangeTiles(mReg.ce.GetActionChar(), mReg.ce.GetActionCharOrigCoord());
		}
		catch
		{
		}
	}

	// game movements: AI

	public void ExecuteAITurn(int factionId)
	{
		// only execute turn, if scenario can still be finished; otherwise orphaned AI list entries cumule and result in an exception
		if (mReg.sm.GetScenarioState() == ManagerScenario.STATE_ONGOING)
		{
			mReg.charList.ApplyStartOfTurnActivities(factionId);
			mReg.ee.CalculateAICharAction(factionId);
		}
	}

	public void EndAITurnsCleanup()
	{
		// Cleanup after the AI turns hands control back to the user.
		mReg.game.SetButtonMode(MODE_NEXT_ALLY);
		// reset decision of animations
		if (bHurryUpMode)
		{
			bHurryUpMode = false;
			mReg.charList.UpdatePosition();
			mReg.mat.RemoveRangeTilesMov();
			mReg.mat.RemoveRangeTilesSPMAttack();
			// The cursor goes back to the coordinate saved in CallbackEndTurn before the AI turns.
			SetCursorPosition(cHurryUpCursorCoord.GetX(), cHurryUpCursorCoord.GetY());
		}
		// apply start of turn again for user's turn
		mReg.charList.ApplyStartOfTurnActivities(Faction.ALLY);
		mReg.game.SetButtonMode(MODE_NEXT_ALLY);
		// adjust spawn rate in relation to kills
		mReg.enemyPool.AdjustSpawnRateAfterEndOfTurn();
		// if user has no characters in charlist and no one is available for activation anymore, the mission cannot be accomplished; we call this the scenario loss condition,
		// and to handle it, we fire a loss condition event
		CheckScenarioLoss();
		// this is ok in the first run, since we start with sttl == SSTATE_UNFINISHED, so the scenario is not left
		mReg.cmdQueue.CheckEvent(new GameEvent(GameEvent.EVT_TURN_ENDED, GameEvent.ACTION_NONE, string.Empty, mReg.sm.GetTurnNo(), GameEvent.IGNORE_COORD, null));
	}

	private void CheckScenarioLoss()
	{
		// Loss means no ally on the field and none left to activate.
		if (mReg.charList.GetNoOfAllies() == 0 && !mReg.allyPool.IsAnyCharActivailable())
		{
			mReg.cmdQueue.CheckEvent(new GameEvent(GameEvent.EVT_SCENARIO_LOST, GameEvent.ACTION_NONE, string.Empty, GameEvent.IGNORE_NUMBER, GameEvent.IGNORE_COORD, null));
		}
	}

	public void CheckCursorSwitchRequired()
	{
		if (mReg.action.GetState() == ManagerAction.ST_START || mReg.action.GetState() == ManagerAction.ST_START || mReg.action.GetState() == ManagerAction.ST_SELECTED)
		{
			mReg.cursor.SetCursorNormal();
		}
		// In move states, the walk cursor shows over movement tiles or over the acting character
		// itself.
		if (mReg.action.GetState() == ManagerAction.ST_MOVE_CHOSEN || mReg.action.GetState() == ManagerAction.ST_MOVE_CHOSEN_AFTER_MOVE)
		{
			if (mReg.mat.IsRangeTileMov(mReg.cursor.GetXY()))
			{
				mReg.cursor.SetCursorWalk();
			}
			else if (mReg.ce.GetActionChar() == mReg.ce.GetCharacterCursored()) // only the current char may invoke call menu, which boils down to return to menu state: ok
			{
				mReg.cursor.SetCursorWalk();
			}
			else
			{
				// the active ally may interact with any object on map (chest, barracks) or if he is pointing to a non-ally enemy (normal char, boss)
				if (mReg.ce.GetActionChar().IsAlly())
				{
					if (IsUserTurn())
					{
						mReg.cursor.SetCursorForbidden();
					}
				}
				else
				{
					mReg.cursor.SetCursorWalk();
				}
			}
		}
		if (mReg.action.GetState() == ManagerAction.ST_MOVED || mReg.action.GetState() == ManagerAction.ST_ATK_CHOSEN_AFTER_MOVE)
		{
			// Outside the attack or spell range, the forbidden cursor appears only during the
			// user's turn.
			if (mReg.mat.IsRangeTileSPMAttack(mReg.cursor.GetXY()))
			{
				mReg.cursor.SetCursorAttack();
			}
			else if (IsUserTurn())
			{
				mReg.cursor.SetCursorForbidden();
			}
		}
		if (mReg.action.GetState() == ManagerAction.ST_SPM_CHOSEN_NO_MOVE || mReg.action.GetState() == ManagerAction.ST_SPM_CHOSEN_AFTER_MOVE)
		{
			if (mReg.mat.IsRangeTileSPMAttack(mReg.cursor.GetXY()))
			{
				mReg.cursor.SetCursorSPM();
			}
			else if (IsUserTurn())
			{
				mReg.cursor.SetCursorForbidden();
			}
		}
	}

	// scenario methods

	public void StartScenario(string campaignId, int scenId, bool flagNewGame)
	{
		// needs to be called in this method, which is also called with newgame boolean false
		// so that the animationlock is released before the character is loaded
		mReg.game.SetFlagUserTurn(true);
		if (flagNewGame)
		{
			mReg.charList.Clear();
			mReg.buffList.Clear();
			mReg.allyPool.Clear();
			mReg.enemyPool.Clear();
			mReg.objList.Clear();
			mReg.items.ClearInventoryItems();
			if (campaignId.Equals("Prl") || campaignId.Equals("PRL"))
			{
				// On a new game, campaign "Prl" or "PRL" starts with 50 gold and every other
				// campaign with 0.
				Char.SetGold(50);
			}
			else
			{
				Char.SetGold(0);
			}
		}
		// create battlefield
		mReg.tileGrid = mReg.sm.CreateScenario(campaignId, scenId, true);
		// camera
		mReg.camera = Camera.main.GetComponent<TileGridCamera>();
		mReg.camera.Init(mReg.tileGrid);
		mReg.camera.SetGridPositionCentred(mReg.cursor.GetX(), mReg.cursor.GetY());
		// action manager
		mReg.game.InitSubEngines(mReg.tileGrid);
		// These calls need mReg.mat, which InitSubEngines has just created.
		mReg.mat.RemoveAffectedAreaTiles(); // should be empty in theory, but isn't, if user taps return multiple times
		mReg.mat.RemoveRangeTilesMov();
		mReg.mat.RemoveRangeTilesSPMAttack();
		// sound
		if (mReg.cmps.IsCampScenario(mReg.sm.GetScenId()))
		{
			mReg.mgrSound.FadeToDialogMusic();
		}
		mReg.game.panelQuickInfo.EnforceUpdate();
		mReg.cmdQueue.CheckEvent(new GameEvent(GameEvent.EVT_NEW_SCENARIO, GameEvent.ACTION_NONE, string.Empty, GameEvent.IGNORE_NUMBER, GameEvent.IGNORE_COORD, null));
		mReg.game.SetButtonMode(MODE_NEXT_ALLY);
		mReg.game.panelMissionDescription.SetActive(false);
		mReg.game.panelMissionResult.SetActive(false);
		mReg.game.SwitchOnBattlefield();
		// The hire notice is shown once, then the class name is cleared.
		if (mReg.sm.GetScenId() == GameConfiguration.DEF_SCENARIO_CAMP && mReg.sm.IsNewClassAvailableForHire())
		{
			dlgMessage.Show(mReg, "Info", mReg.sm.newClassAvailable + " available for hire.", null);
			mReg.sm.newClassAvailable = string.Empty;
		}
	}

	/// <summary>
	/// In the camp decision state, the chosen scenario is started after an autosave. In a won or
	/// lost state, the current scenario is torn down and the camp or next scenario is started.
	/// </summary>
	public void FinishScenario()
	{
		// start selected scenario, if it has been chosen from the scenario selection
		if (mReg.sm.GetScenarioState() == ManagerScenario.STATE_CAMP_DECISION)
		{
			// Errors while saving or moving characters back to the pool are ignored, so the next
			// scenario still starts.
			mReg.buffList.RemoveAllBuffs();
			try
			{
				// update character definitions after lvl up
				mReg.allyPool.TransferCharListToPoolAndRest();
				mReg.charList.Clear(); // all allies are destroyed, too
				mReg.objList.Clear();
				mReg.game.AutoSave();
			}
			catch
			{
				// nothing to do
			}
			mReg.cursor.Destroy(); // it is critical to destroy the chars etc. before the new tilegrid is created, since otherwise there may be child layers which may cause corrupts (e.g. possible null reference exceptions in switch on battlefield)
			mReg.tileGrid.Destroy();
			try
			{
				StartScenario(mReg.sm.GetCampaignId(), mReg.game.nextScenId, false);
			}
			catch
			{
				// not handled
			}
		}
		// finish scenario only, if it is allowed; in that case, one allowed state has been set
		if (mReg.sm.GetScenarioState() >= ManagerScenario.STATE_WON || mReg.sm.GetScenarioState() == ManagerScenario.STATE_LOST)
		{
			// the scenario is finished
			// in case of scenario on hold: next scenario number needs to be decreased; the current screen is restarted
			if (mReg.sm.GetScenarioState() == ManagerScenario.STATE_LOST)
			{
				// A loss lowers nextScenId by one, so the same scenario is offered again.
				mReg.game.nextScenId--;
			}
			mReg.buffList.RemoveAllBuffs();
			// update character definitions after lvl up
			mReg.allyPool.TransferCharListToPoolAndRest();
			mReg.enemyPool.Clear();
			mReg.charList.Clear(); // all allies are destroyed, too
			mReg.objList.Clear();
			mReg.sm.ClearRegisteredEvents();
			mReg.cursor.Destroy(); // it is critical to destroy the chars etc. before the new tilegrid is created, since otherwise there may be child layers which may cause corrupts (e.g. possible null reference exceptions in switch on battlefield)
			mReg.tileGrid.Destroy();
			// Auto-start moves on to scenario id + 1. Any other finish returns to the camp.
			if (mReg.sm.GetScenarioState() == ManagerScenario.STATE_WON_AND_AUTO_START_NEXT)
			{
				StartScenario(mReg.sm.GetCampaignId(), (mReg.sm.GetScenId() + 1), false);
			}
			else
			{
				StartScenario(mReg.sm.GetCampaignId(), GameConfiguration.DEF_SCENARIO_CAMP, false);
			}
		}
	}

	/// <summary>
	/// Returns false and changes nothing else if the slot loads no grid.
	/// </summary>
	public bool LoadScenario(int slotNo)
	{
		bool returnValue = false;
		// read the config from save game
		TileGrid tileGrid = mReg.pm.Load(slotNo);
		// initiate the game scenario
		if (tileGrid != null)
		{
			// enforces rereading of the description, which forces a reload of buffed attributes
			if (slotNo == GameSaveInfo.SLOT_AUTOSAVE)
			{
				// Only the autosave slot raises the new-scenario event after loading.
				mReg.cmdQueue.CheckEvent(new GameEvent(GameEvent.EVT_NEW_SCENARIO, GameEvent.ACTION_NONE, string.Empty, GameEvent.IGNORE_NUMBER, GameEvent.IGNORE_COORD, null));
			}
			InitSubEngines(tileGrid);
			mReg.game.SetButtonMode(MODE_NEXT_ALLY);
			Char actionChar = mReg.charList.Get(mReg.cursor.GetXY());
			if (actionChar != null)
			{
				panelQuickInfo.UpdateChar(actionChar);
			}
			returnValue = true;
		}
		return returnValue;
	}

	public bool IsHurryUp()
	{
		return bHurryUpMode;
	}

	public void SetHurryUp(bool flag)
	{
		bHurryUpMode = flag;
	}

	// decision makings: Actions

	public bool ActionNextAlly()
	{
		// end animations, that might be still running
		mReg.mat.RemoveRangeTilesMov();
		mReg.mat.RemoveRangeTilesSPMAttack();
		// campaign scenarios first look for cave / mission start baracks triggers the mission, which opens up allies to be used
		if (mReg.cmps.IsCampScenario(mReg.sm.GetScenId()))
		{
			// In the camp scenario, the button always moves to the first ally barracks.
			ScrollCursorTo(mReg.objList.GetCoords(Obj.OBJ_TYPE_ALLY_BARRACKS).GetFirst());
			return true;
		}
		else
		{
			// no allies in charlist and no one available
			if (!mReg.charList.ExistsActiveAlly() && !mReg.allyPool.IsAnyCharActivailable())
			{
				MenuActionEndTurn();
				return true;
			}
		}
		// prepare iteration over elements
		if (nextAllyListResetRequired)
		{
			// The list is rebuilt only when flagged. It holds allies who have not finished their
			// turn, then barracks coordinates. The enumerator persists between calls, so repeated
			// presses step through the list.
			nextAllyListResetRequired = false;
			nextAllyList.Clear();
			CharVector alliesInCharList = mReg.charList.GetFactionVector(Faction.ALLY, CharList.SELECTOR_SKIP_FINISHED_TURN);
			System.Collections.IEnumerator e = alliesInCharList.GetEnumerator();
			while (e.MoveNext())
			{
				nextAllyList.Add(((Char)e.Current).GetXY());
			}
			CoordList allyBarracks = mReg.objList.GetCoords(Obj.OBJ_TYPE_ALLY_BARRACKS);
			e = allyBarracks.GetEnumerator();
			while (e.MoveNext())
			{
				nextAllyList.Add((Coord)e.Current);
			}
			nextAllyListEnumer = nextAllyList.GetEnumerator();
		}
		// At the end of the list, the cycle starts again from the first entry.
		if (!nextAllyListEnumer.MoveNext())
		{
			nextAllyListEnumer = nextAllyList.GetEnumerator();
			nextAllyListEnumer.MoveNext();
		}
		// Entries at the cursor's position are skipped while other targets exist, so each press
		// moves somewhere new.
		do
		{
			Coord nextXY = (Coord)nextAllyListEnumer.Current;
			Char nextCharInFocus = mReg.charList.Get(nextXY);

			if (mReg.cursor.GetXY().Equals(nextXY))
			{
				// skip, if there is only one ally on CharList and Barracks are existing, since then usere might run over barracks, which post available allies before knows about it
				if (mReg.allyPool.IsAnyCharActivailable() && (mReg.charList.GetFactionVector(Faction.ALLY, CharList.SELECTOR_SKIP_FINISHED_TURN).Count + mReg.objList.GetCoordsUnoccupied(Obj.OBJ_TYPE_ALLY_BARRACKS).GetSize()) > 1)
				{
					continue;
				}
				// skip, if there is no ally on charList, anyhow there is a barracks
				else if (!mReg.allyPool.IsAnyCharActivailable() && mReg.charList.GetFactionVector(Faction.ALLY, CharList.SELECTOR_SKIP_FINISHED_TURN).Count > 1)
				{
					continue;
				}
				else if (nextCharInFocus != null && !nextCharInFocus.HasFinishedTurn())
				{
					// scroll only. if next char in list is next char in focus and char still hasnt finished round
					ScrollCursorTo(nextXY);
					return true;
				}
			}
			// scroll cursor to next barracks / char, if
			// it is a free / not player active barracks or if player is inactive and any free barracks exists
			if (nextCharInFocus != null && nextCharInFocus.IsAlly() && !nextCharInFocus.HasFinishedTurn())
			{
				ScrollCursorTo(nextXY);
				return true;
			}
			if ((mReg.objList.IsAllyBarracks(nextXY.GetX(), nextXY.GetY())) && mReg.allyPool.IsAnyCharActivailable() && nextCharInFocus == null)
			{
				if (mReg.cursor.GetXY().Equals(nextXY))
				{
					ScrollCursorTo(nextXY);
					return true;
				}
				else
				{
					ScrollCursorTo(nextXY);
					return true;
				}
			}
		} while (nextAllyListEnumer.MoveNext());
		// No entry from here to the end of the list qualified. The list does not wrap a second
		// time.
		return false;
	}

	public void ShowCharPanel(bool flagSPMAllyCall)
	{
		// The block flag stays set until CallbackShowCharPanel clears it.
		flagCharPanelBlock = true;
		SwitchOffBattlefield();
		mReg.hud.SetActive(false);
		panelCharPool.Show(mReg, CallbackShowCharPanel, flagSPMAllyCall);
	}

	public void CallbackShowCharPanel(int comingFromPanel)
	{
		flagCharPanelBlock = false;
		SwitchOnBattlefield();
		mReg.hud.SetActive(true);
		// The button mode follows the action state: next-ally at start, cancel in mid-action. The
		// camp scenario also writes the suspension save.
		if (mReg.action.GetUIState() == ManagerAction.UI_STATE_START)
		{
			mReg.game.SetButtonMode(MODE_NEXT_ALLY);
		}
		else
		{
			mReg.game.SetButtonMode(MODE_CANCEL);
		}
		if (mReg.cmps.IsCampScenario(mReg.sm.GetScenId()))
		{
			mReg.game.SuspendSave();
		}
	}

	public void ShowItemMerchant(byte wpnCatalogId, byte armorCatalogId)
	{
		SwitchOffBattlefield();
		mReg.hud.SetActive(false);
		panelItemMerchant.Show(mReg, wpnCatalogId, armorCatalogId, null, CallbackShowItemMerchant);
	}

	public void CallbackShowItemMerchant(int dummy)
	{
		SwitchOnBattlefield();
		mReg.hud.SetActive(true);
		if (mReg.action.GetUIState() == ManagerAction.UI_STATE_START)
		{
			mReg.game.SetButtonMode(MODE_NEXT_ALLY);
		}
		if (mReg.cmps.IsCampScenario(mReg.sm.GetScenId()))
		{
			mReg.game.SuspendSave();
		}
		ShowDecisionPanel();
	}

	public void ShowItemManager()
	{
		SwitchOffBattlefield();
		mReg.hud.SetActive(false);
		panelItemManager.Show(mReg, CallbackShowItemManager);
	}

	public void CallbackShowItemManager(int dummy)
	{
		SwitchOnBattlefield();
		mReg.hud.SetActive(true);
		if (mReg.action.GetUIState() == ManagerAction.UI_STATE_START)
		{
			mReg.game.SetButtonMode(MODE_NEXT_ALLY);
		}
		if (mReg.cmps.IsCampScenario(mReg.sm.GetScenId()))
		{
			mReg.game.SuspendSave();
		}
		ShowDecisionPanel();
	}

	public void ShowMercenaryMarket()
	{
		SwitchOffBattlefield();
		mReg.hud.SetActive(false);
		panelMercenaryMarket.Show(mReg, CallbackShowMercenaryMarket);
	}
	public void CallbackShowMercenaryMarket(int dummy)
	{
		SwitchOnBattlefield();
		mReg.hud.SetActive(true);
		if (mReg.action.GetUIState() == ManagerAction.UI_STATE_START)
		{
			mReg.game.SetButtonMode(MODE_NEXT_ALLY);
		}
		if (mReg.cmps.IsCampScenario(mReg.sm.GetScenId()))
		{
			mReg.game.SuspendSave();
		}
		ShowDecisionPanel();
	}

	public void ShowPanelImport()
	{
		gameLogo.gameObject.SetActive(false);
		panelImport.Show(mReg, CallbackPanelImport);
	}

	public void CallbackPanelImport(int dummy)
	{
		gameLogo.gameObject.SetActive(true);
		MenuActionOptions(false);
	}

	/// <summary>
	/// Hurry-up also makes ScrollCursorTo skip camera centring and MoveCursorTo jump without
	/// animation, until EndAITurnsCleanup clears it.
	/// </summary>
	public void ActionHurryUp()
	{
		// perform animations one by one until menu state is reached again or enter appropriate state, if ai state must be skiped
		// update the char position, which is shifted while loop adaption runs
		bHurryUpMode = true;
		// be careful! all the moving animations and AP are reset in order to get this to work. animations could look strange, but this is the prize we have so pay.
		// remark: another solution would have been to run once thru all AI's position; but then the gaming AI would be perfect all the time ;)
		System.Collections.IEnumerator enumer = mReg.charList.GetEnumerator();
		// Only non-ally characters have their pending moves finished at once.
		while (enumer.MoveNext())
		{
			Char nextChar = (Char)enumer.Current;
			if (!nextChar.IsAlly())
			{
				nextChar.ExecutePendingMoveImmediately();
			}
		}
	}

	// Menu actions

	public void MenuActionCharacters()
	{
		// With an empty field, the stats panel would have no character to show.
		if (mReg.charList.GetSize() == 0)
		{
			ShowMessageBox("Info", "No characters on the battlefield. Select the barracks to see your characters.");
			return;
		}
		mReg.game.SwitchOffBattlefield();
		mReg.hud.SetActive(false);
		SetButtonMode(MODE_NONE);
		// move cursor always to char shown on info panel, also after close
		panelCharacterStats.Show(mReg, mReg.ce.GetCharacterCursored(), mReg.charList.GetCharVector(), CallbackMenuActionCharacters);
	}

	public void CallbackMenuActionCharacters(int dummy)
	{
		Char lastCharLooked = panelCharacterStats.GetLastVisitedChar();
		if (lastCharLooked != null)
		{
			mReg.camera.SetGridPositionCentred(lastCharLooked.GetX(), lastCharLooked.GetY());
			mReg.cursor.SetXY(lastCharLooked.GetX(), lastCharLooked.GetY());
		}
		SetButtonMode(MODE_NEXT_ALLY);
		mReg.hud.SetActive(true);
		mReg.game.SwitchOnBattlefield();
	}

	public void MenuActionEndTurn()
	{
		if (mReg.allyPool.IsAnyCharActivailable())
		{
			// If activatable allies remain, the cursor jumps to the first barracks and the user is
			// asked. Without barracks, the turn ends at once.
			Coord barrCaveXY = mReg.objList.GetCoords(Obj.OBJ_TYPE_ALLY_BARRACKS).GetFirst();
			if (barrCaveXY == null)
			{
				ExecuteEndOfUserTurn();
				return;
			}
			SetCursorPosition(barrCaveXY.GetX(), barrCaveXY.GetY());
			dlgYesNo.Show(mReg, "Query", "More allies can be activated. End ally turn #" + mReg.sm.GetTurnNo() + " anyway?", CallbackEndTurn);
		}
		else
		{
			CallbackEndTurn(DlgYesNo.YES);
		}
	}

	public void CallbackEndTurn(int choice)
	{
		mReg.game.isBattlefieldInputActive = true;
		SetButtonMode(MODE_NEXT_ALLY);
		if (choice == DlgYesNo.YES)
		{
			nextAllyListResetRequired = true;
			// The cursor position is saved so that EndAITurnsCleanup can restore it after
			// hurry-up.
			cHurryUpCursorCoord.Set(mReg.cursor.GetX(), mReg.cursor.GetY());
			ExecuteEndOfUserTurn();
		}
	}

	public void MenuActionRetreat()
	{
		mReg.game.isBattlefieldInputActive = false;
		dlgYesNo.Show(mReg, "Retreat", "You will keep all gold, items, and exp gathered so far, but you will have to replay this scenario later on. Do you really want to retreat?", CallbackRetreatConfirmation);
	}

	public void CallbackRetreatConfirmation(int choice)
	{
		if (choice == DlgYesNo.YES)
		{
			// Retreat is treated as a loss, so FinishScenario lowers nextScenId and the scenario
			// has to be replayed.
			mReg.sm.SetScenarioState(ManagerScenario.STATE_LOST);
			mReg.sm.SetCanBeFinished(true);
			mReg.fader.FadeIn();
			mReg.sm.DisplayMissionRetreatScreen();
			panelQuickInfo.SetActive(false);
			mReg.mat.RemoveRangeTilesMov();
			mReg.mat.RemoveRangeTilesSPMAttack();
		}
		SetButtonMode(MODE_NEXT_ALLY);
		mReg.game.isBattlefieldInputActive = true;
	}

	public void MenuActionLoad()
	{
		SwitchOffBattlefield();
		mReg.hud.SetActive(false);
		panelLoadSave.Show(mReg, PanelLoadSave.MODE_LOAD, CallbackLoadGame);
	}

	public void CallbackLoadGame(int slotNo)
	{
		SwitchOnBattlefield();
		mReg.hud.SetActive(true);
		// A negative slot means cancel, and the current battlefield is kept.
		if (slotNo >= 0)
		{
			// The battlefield object is replaced before loading, so the loaded grid builds into a
			// fresh parent.
			DestroyBattlefield();
			mReg.battlefield = new UnityEngine.GameObject();
			mReg.battlefield.name = "Battlefield";
			LoadScenario(slotNo);
		}
		SwitchOnBattlefield();
		mReg.game.SetButtonMode(MODE_NEXT_ALLY);
	}

	public void MenuActionLoadFromMainMenu()
	{
		gameLogo.SetActive(false);
		panelLoadSave.Show(mReg, PanelLoadSave.MODE_LOAD, CallbackLoadGameFromMainMenu);
	}

	public void CallbackLoadGameFromMainMenu(int slotNo)
	{
		gameLogo.SetActive(true);
		if (slotNo >= 0)
		{
			CallbackLoadGame(slotNo);
			gameLogo.SetActive(false);
			panelQuickInfo.SetActive(true);
		}
		else
		{
			SwitchOnMainMenu();
			mainMenu.Show(mReg, CallbackMainMenu);
			SetButtonMode(MODE_NONE);
		}
	}

	public void MenuActionSave()
	{
		SwitchOffBattlefield();
		mReg.hud.SetActive(false);
		panelLoadSave.Show(mReg, PanelLoadSave.MODE_SAVE, CallbackSaveGame);
	}

	public void CallbackSaveGame(int slotNo)
	{
		SwitchOnBattlefield();
		mReg.hud.SetActive(true);
		if (slotNo >= 0)
		{
			GameSaveInfo info = mReg.pm.ReadSlotInfo();
			info.BuildSlotLabel(slotNo, mReg.sm.GetCampaignRecord().GetName(), mReg.sm.GetCampaignRecord().accomplishedScenarios);
			mReg.pm.Save(slotNo, mReg.sm.GetCampaignId(), mReg.sm.GetScenId(), mReg.sm.GetTurnNo(),
				mReg.tileGrid, info);
		}
		mReg.game.isBattlefieldInputActive = true;
		mReg.game.SetButtonMode(MODE_NEXT_ALLY);
	}



	public void MenuActionOptions(bool flagCalledFromBattlefield)
	{
		mReg.game.isBattlefieldInputActive = false;
		panelOptions.Show(mReg, CallbackOptions, flagCalledFromBattlefield);
	}

	public void CallbackOptions(int choice)
	{
		// Only the close button returns to the battlefield. Any other value goes back to the main
		// menu. Options are saved in both cases.
		if (choice == PanelOptions.COMING_FROM_BTN_CLOSE)
		{
			mReg.game.isBattlefieldInputActive = true;
			mReg.game.SetButtonMode(MODE_NEXT_ALLY);
		}
		else
		{
			// in this case, we are calling this panel first time from main menu only, wo hack ....
			SwitchOnMainMenu();
			mainMenu.Show(mReg, CallbackMainMenu);
			SetButtonMode(MODE_NONE);
		}
		GameOptions.Save(mReg);
	}

	public void MenuActionExit()
	{
		// Exit asks for no confirmation and passes YES directly.
		CallbackExitConfirmation(DlgYesNo.YES);
	}

	public void CallbackExitConfirmation(int choice)
	{
		if (choice == DlgYesNo.YES)
		{
			// The suspension save is written before teardown so that Continue can resume this
			// state.
			SuspendSave();
			mReg.mat.RemoveAffectedAreaTiles();
			mReg.mat.RemoveRangeTilesMov();
			mReg.mat.RemoveRangeTilesSPMAttack();
			mReg.fader.FadeIn();
			DestroyBattlefield();
			mReg.battlefield = new UnityEngine.GameObject();
			mReg.battlefield.name = "Battlefield";
			// Update last game at main menu -> acitvate memory for last saved game
			SwitchOffBattlefield();
			SwitchOnMainMenu();
			mainMenu.Show(mReg, CallbackMainMenu);
		}
		else
		{
			mReg.battlefield.SetActive(true);
			mReg.game.isBattlefieldInputActive = true;
			SetButtonMode(MODE_NEXT_ALLY);
		}
	}

	public void CallbackMainMenu(int choice)
	{
		switch (choice)
		{
			case PanelMainMenu.ITEM_CONTINUE:
				// Continue resumes from the suspension slot written by SuspendSave.
				LoadScenario(GameSaveInfo.SLOT_SUSPENSION);
				SwitchOffMainMenu();
				mReg.fader.FadeIn();
				SwitchOnBattlefield();
				break;
			case PanelMainMenu.ITEM_NEW_CAMPAIGN:
				// check, if savegame exists
				if (ExistsAutomaticGameSave())
				{
					// A confirmation appears only if a suspension save marked "valid" exists.
					dlgYesNo.Show(mReg, "Warning", "Starting a new campaign will overwrite your automatically saved game progress. Do you really want to continue?", CallbackNewCampaignConfirmation);
				}
				else
				{
					CallbackNewCampaignConfirmation(DlgYesNo.YES);
				}
				break;
			case PanelMainMenu.ITEM_LOAD:
				SetButtonMode(MODE_CANCEL);
				MenuActionLoadFromMainMenu();
				break;
			case PanelMainMenu.ITEM_OPTIONS:
				SetButtonMode(MODE_CLOSE);
				MenuActionOptions(false);
				break;
			case PanelMainMenu.ITEM_TUTORIAL:
				mainMenu.gameObject.SetActive(true);
				ShowTutorial();
				break;
			// Numeric entries: 5 buys the full version and 6 restores purchases.
			case 5:
				mainMenu.gameObject.SetActive(true);
				BuyFullVersion();
				break;
            case 6:
                mainMenu.gameObject.SetActive(true);
                mReg.iap.RestoreTransactions();
                break;
            default:
				mainMenu.Show(mReg, CallbackMainMenu);
				break;
		}
	}



	private void CallbackNewCampaignConfirmation(int yesNo)
	{
		// select campaign
		if (yesNo == DlgYesNo.YES)
		{
			// prevent access to the menu screens during campaign selection; outside battlefield: only campaign screen should be acccessible
			mReg.game.flagMainUpdateBlocked = true;
			// load campaigns
			try
			{
				// If loading campaigns fails, the previous mReg.cms object is kept.
				mReg.cmps = new Campaigns(mReg);
			}
			catch
			{
			}
			SetButtonMode(MODE_CANCEL);
			panelCampaign.Show(mReg, CallbackCampaignSelected);
		}
		else
		{
			SetButtonMode(MODE_NONE);
			mainMenu.Show(mReg, CallbackMainMenu);
		}
	}

	private void CallbackCampaignSelected(int index)
	{
		if (index >= 0)
		{
			// index is a position in the list returned by GetCampaigns.
			CampaignRecord cp = (CampaignRecord)mReg.cmps.GetCampaigns()[index];
			currCampaignId = cp.id;
			// new game
			mReg.sm.SetScenId(START_SCENARIO);
			mReg.sm.SetTurnNo(1);
			// desc of first scenario
			Scenario tmpScen = new Scenario(mReg, currCampaignId, START_SCENARIO, true);
			tmpScen.LoadScenarioInfo();
			tmpScen.DisplayScenarioDescriptionNewGame();
			SetButtonMode(MODE_NONE);
			flagMainUpdateBlocked = false;
			gameLogo.SetActive(false);
		}
		else
		{
			// show main menu after cancel
			SetButtonMode(MODE_NONE);
			mainMenu.Show(mReg, CallbackMainMenu);
		}
	}

	public void CallbackScenarioDescriptionNewGame(int selection)
	{
		SwitchOnBattlefield();
		StartScenario(currCampaignId, START_SCENARIO, true);
	}

	private void ShowTutorial()
	{
		Platform.LaunchBrowser("http://www.youtube.com/watch?v=RRpli7agW4E");
	}

	private void BuyFullVersion()
	{
		mReg.iap.BuyFullVersion();
	}

	//KillCommand - executes the kill command of all lists known at program execution in the following preferred order:
	// 1. characters
	// 2. ally barracks
	// 3. enemy barracks
	public void KillCommand()
	{
		// A character under the cursor is killed first. Otherwise a barracks under the cursor
		// changes sides. Otherwise all enemy barracks change sides and all enemies are killed.
		Char characterUnderCursor = mReg.ce.GetCharacterCursored();
		if (characterUnderCursor != null)
		{
			// The HP change is minus the current HP, which brings HP to exactly 0. For example, 37
			// HP gives a change of -37.
			mReg.ce.DoHPChangeAndRemovalOnDeath(characterUnderCursor, -characterUnderCursor.GetHP());
		}
		else
		{
			// exchange ally and enemy barracks; enemy spawning is affected, char pool are affected, the balance of power is changed by one step
			if (mReg.objList.IsAllyBarracks(mReg.cursor.GetX(), mReg.cursor.GetY()))
			{
				mReg.objList.SwitchFaction(mReg.cursor.GetX(), mReg.cursor.GetY());
			}
			else if (mReg.objList.IsEnemyBarracks(mReg.cursor.GetX(), mReg.cursor.GetY()))
			{
				mReg.objList.SwitchFaction(mReg.cursor.GetX(), mReg.cursor.GetY());
			}
			else
			{
				// Each enemy barracks moves one active slot from the enemy pool to the ally pool.
				// For example, two barracks give allies +2 and enemies -2.
				System.Collections.IEnumerator e = mReg.objList.GetEnumerator();
				while (e.MoveNext())
				{
					Obj o = (Obj)e.Current;
					if (mReg.objList.IsEnemyBarracks(o.GetX(), o.GetY()))
					{
						mReg.allyPool.SetMaxActiveFactionMembers(mReg.allyPool.GetMaxActiveFactionMembers() + 1);
						mReg.enemyPool.SetMaxActiveFactionMembers(mReg.enemyPool.GetMaxActiveFactionMembers() - 1);
						mReg.objList.SwitchFaction(o.GetX(), o.GetY());
						nextAllyListResetRequired = true;
						mReg.cmdQueue.CheckEvent(new GameEvent(GameEvent.EVT_SCENARIO_LOST, GameEvent.ACTION_NONE, string.Empty, GameEvent.IGNORE_NUMBER, GameEvent.IGNORE_COORD, null));
					}
				}

				// remove all enemy chars, as well
				System.Collections.IEnumerator e2 = mReg.charList.GetEnumerator();
				while (e2.MoveNext())
				{
					Char c = (Char)e2.Current;
					if (c.IsEnemy())
					{
						mReg.ce.DoHPChangeAndRemovalOnDeath(c, -c.GetHP());
					}
				}
			}
		}
	}


	// Other inputs

	public void SetTextUsedSPM(string text)
	{
		textUsedSPM.SetText(text);
		textUsedSPM.SetPosition(textUsedSPM.GetCenterX(), 0.7f, -0.1f);
	}

	/// <summary>
	/// "Right" and "left" mean hits on the cancel and menu buttons, not mouse buttons.
	/// </summary>
	public bool IsRightButtonPressed(Vector3 mousePosition)
	{
		return btnCancel.HitTest(mousePosition);
	}

	public bool IsLeftButtonPressed(Vector3 mousePosition)
	{
		return btnMenu.HitTest(mousePosition);
	}

	public void ShowDecisionPanel()
	{
		mReg.game.SetButtonMode(MODE_CANCEL);
		mReg.game.isBattlefieldInputActive = false;
		decisionPanel.Show(mReg, DecisionPanelCallbackHandler);
	}

	private void DecisionPanelCallbackHandler(int choice)
	{
		switch (choice)
		{
			// start mission
			case PanelDecisionPoint.ITEM_NEXT_SCENARIO:
				CampaignRecord tmp = (CampaignRecord)mReg.sm.GetCampaignRecord();
				if (!mReg.iap.IsFullVersion())
				{
					// Without the full version, exactly NO_FREE_TO_PLAY finished scenarios (8)
					// leads to the upgrade prompt and more than 8 leads to the restore prompt.
					// Fewer than 8 continues to scenario selection. Dialogue text is the literal
					// with digits removed.
					if (tmp.accomplishedScenarios == NO_FREE_TO_PLAY)
					{
						Regex regNum = new Regex("[0-9]");

						string msgTitle = regNum.Replace("1314I72n6878f24o255", string.Empty);
						string msgText = regNum.Replace("654T359h42e6346 f24r5472e848e636 2424v66e75r5s7i85o83n25 62e757n4d67s257 23h63e75r754e253.^^56Y66o7u36 364c36a63n737 1p255la354y22 11a747l457l457 ", string.Empty) + "67"
							+ regNum.Replace(" 51s56c9e69n6a568ri848os63 w623i865t58h p58le745n7ty 74o7f 2253ne46w c36la74483s74s2646e24s 754a7f3t47er 253up457gr4a77di7n4g 4t72o 52t663he7 2f62u333l7l 25ve634rs36364i634o3n25.^^Do you want to upgrade now?", string.Empty);

						mReg.game.dlgYesNo.Show(mReg, msgTitle, msgText, CallbackGetFullVersion);
						return;
					}

					else if (tmp.accomplishedScenarios > NO_FREE_TO_PLAY)
					{
						Regex regNum = new Regex("[0-9]");

						string msgTitle = regNum.Replace("1314I72n6878f24o255", string.Empty);
						string msgText = regNum.Replace("15Y33o36u 3s67e395e5m3 588t337o7 324h535a534234ve574 7i575n88s743t4a46l36l33e346d 63t34365h33e 264g8a46m36e373 2o26n35 22a3 27965ne7w47 457d57e3v53i522c6e75. ^^45W3e46 3q66u552i67ck7877ly 4n6e4e74d 35t7o34 646r678e5s9t44o8r9e00 84y346o66u89r 57i9n5-9a7p48p6 3p7u6r780c58h58as807e5885.", string.Empty);

						mReg.game.dlgYesNo.Show(mReg, msgTitle, msgText, CallbackRestoreFullVersion);
						return;
					}
				}
				SwitchOffBattlefield();
				panelScenarioSelection.Show(mReg, CallbackScenarioSelection);
				break;
			// train char
			case PanelDecisionPoint.ITEM_EQUIP_ITEMS:
				// With an empty pool, the message callback reopens the decision panel.
				if (mReg.allyPool.GetSize() == 0)
				{
					mReg.game.dlgMessage.Show(mReg, "Info", "No character available.", GameConfiguration.COLOR_BLACK, CallbackNotEligibleForTraining);
					return;
				}
				// The pool is sorted first, so the panel opens on the first character in the
				// current sort order.
				mReg.allyPool.ApplyCurrenSortAlgorithm();
				CharVector alliesInvPool = mReg.allyPool.GetChars();
				Char alliesInvPoolFirst = (Char)alliesInvPool.FirstElement();
				SwitchOffBattlefield();
				SetButtonMode(MODE_NONE);
				mReg.hud.SetActive(false);
				panelCharacterInv.Show(mReg, alliesInvPoolFirst, alliesInvPool, CallbackCharPanelCalledFromDecisionPanel);
				break;
			// buy armor
			case PanelDecisionPoint.ITEM_ITEM_MERCHANT:
				mReg.allyPool.ApplyCurrenSortAlgorithm();
				mReg.game.ShowItemMerchant(Item.CATALOG_ID_ALL_WEAPONS, Item.CATALOG_ID_ALL_ARMOR);
				break;
			// manage items
			case PanelDecisionPoint.ITEM_MANAGE_UNUSED_ITEMS:
				ShowItemManager();
				break;
			// buy mercenaries
			case PanelDecisionPoint.ITEM_MERCENARIES:
				ShowMercenaryMarket();
				break;
			// train skills
			case PanelDecisionPoint.ITEM_TRAINING:
				FlexList trainableAllies = new FlexList();
				System.Collections.IEnumerator e = mReg.allyPool.GetEnumerator();
				while (e.MoveNext())
				{
					Char next = (Char)e.Current;
					// CanBeTrained returns an empty string when training is possible, otherwise a
					// reason.
					if ((next.CanBeTrained()).Equals(string.Empty)) // no error message -> trainable
					{
						trainableAllies.Add(next);
					}
				}
				if (trainableAllies.Count == 0)
				{
					mReg.game.dlgMessage.Show(mReg, "Info", "No one eligible for training.", GameConfiguration.COLOR_BLACK, CallbackNotEligibleForTraining);
				}
				else
				{
					SwitchOffBattlefield();
					SetButtonMode(MODE_NONE);
					mReg.hud.SetActive(false);
					panelCharacterStats.Show(mReg, (Char)trainableAllies[0], trainableAllies, CallbackCharPanelCalledFromDecisionPanel);
				}
				break;
			// cancel
			default:
				// Any other choice closes the decision panel and returns to the battlefield.
				mReg.game.isBattlefieldInputActive = true;
				SetButtonMode(MODE_NEXT_ALLY);
				break;
		}
	}

	public void CallbackGetFullVersion(int yesNo)
	{
		mReg.game.SetButtonMode(MODE_NEXT_ALLY);
		mReg.game.isBattlefieldInputActive = true;

		if (yesNo == DlgYesNo.YES)
		{
			BuyFullVersion();
		}
	}

	public void CallbackRestoreFullVersion(int yesNo)
	{
		mReg.game.SetButtonMode(MODE_NEXT_ALLY);
		mReg.game.isBattlefieldInputActive = true;

		if (yesNo == DlgYesNo.YES)
		{
			mReg.iap.RestoreTransactions();
		}
	}

	public void CallbackNotEligibleForTraining(int dummy)
	{
		ShowDecisionPanel();
	}

	public void CallbackCharPanelCalledFromDecisionPanel(int dummy)
	{
		SwitchOnBattlefield();
		SetButtonMode(MODE_NEXT_ALLY);
		mReg.hud.SetActive(true);
		SuspendSave(); // not ESV-critical ...
		ShowDecisionPanel();
	}

	public void CallbackScenarioSelection(int selectedScenId)
	{
		// Ids above 0 show that scenario's description. 0 or less returns to the decision panel.
		if (selectedScenId > 0)
		{
			Scenario tmp = new Scenario(mReg, mReg.sm.GetCampaignId(), selectedScenId, true);
			tmp.LoadScenarioInfo();
			tmp.DisplayScenarioDescription(true, new GUICallbackDelegate(mReg.game.CallbackScenarioDescription));
		}
		else
		{
			SwitchOnBattlefield();
			ShowDecisionPanel();
		}
	}

	public void CallbackScenarioDescriptionFromBattlfefield(int dummy)
	{
		SwitchOnBattlefield();
		panelMissionDescription.SetActive(false);
	}

	public void CallbackScenarioDescription(int selectedScenId)
	{
		// NO goes back to scenario selection. Any other value is taken as the scenario id, and
		// FinishScenario starts it from the camp decision state.
		if (selectedScenId == DlgYesNo.NO)
		{
			panelMissionDescription.SetActive(false);
			panelScenarioSelection.Show(mReg, CallbackScenarioSelection);
		}
		else
		{
			nextScenId = selectedScenId;
			mReg.sm.SetScenarioState(ManagerScenario.STATE_CAMP_DECISION);
			mReg.sm.SetCanBeFinished(true);
			panelQuickInfo.SetActive(false);
		}
	}

	public void AutoSave()
	{
		GameSaveInfo info = new GameSaveInfo();
		info = mReg.pm.ReadSlotInfo();
		// The slot label is built from the campaign name and its number of finished scenarios.
		info.BuildSlotLabel(GameSaveInfo.SLOT_AUTOSAVE, mReg.sm.GetCampaignRecord().GetName(), mReg.sm.GetCampaignRecord().accomplishedScenarios);
		mReg.pm.Save(GameSaveInfo.SLOT_AUTOSAVE, mReg.sm.GetCampaignId(), mReg.sm.GetScenId(), mReg.sm.GetTurnNo(), mReg.tileGrid, info);
	}

	public void SuspendSave()
	{
		// No suspension save is written while an action is in progress and the acting character
		// has left its origin tile.
		if (mReg.action.GetUIState() != ManagerAction.UI_STATE_START && !(mReg.ce.GetActionChar().GetXY()).Equals(mReg.ce.GetActionCharOrigCoord()))
		{
			return;
		}

		GameSaveInfo info = mReg.pm.ReadSlotInfo();
		// The "valid" label is what ExistsAutomaticGameSave checks for.
		info.SetSlotLabel(GameSaveInfo.SLOT_SUSPENSION, "valid");
		mReg.pm.Save(GameSaveInfo.SLOT_SUSPENSION, mReg.sm.GetCampaignId(), mReg.sm.GetScenId(), mReg.sm.GetTurnNo(), mReg.tileGrid, info);
	}

	public bool IsHighscore()
	{
		return false;
	}

	public bool ExistsAutomaticGameSave()
	{
		GameSaveInfo info = mReg.pm.ReadSlotInfo();
		if (info != null && (info.GetSlotLabel(GameSaveInfo.SLOT_SUSPENSION)).Equals("valid"))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// SwitchOff and SwitchOn are used in pairs around every full-screen panel. SwitchOn also
	/// clears flagMainUpdateBlocked.
	/// </summary>
	public void SwitchOffBattlefield()
	{
		mReg.game.isBattlefieldInputActive = false;
		mReg.battlefield.SetActive(false);
		panelQuickInfo.SetActive(false);
		mReg.hud.SetActive(false);
		SetButtonMode(MODE_CANCEL);
	}

	public void SwitchOnBattlefield()
	{
		// re-activate background elements
		mReg.game.isBattlefieldInputActive = true;
		mReg.battlefield.SetActive(true);
		panelQuickInfo.SetActive(true);
		SetButtonMode(MODE_NEXT_ALLY);
		mReg.hud.SetActive(true);
		mReg.game.flagMainUpdateBlocked = false;
	}

	public void DestroyBattlefield()
	{
		// destroy tile grid contents
		try
		{
			// Errors while destroying the grid are ignored, so the battlefield object is always
			// destroyed.
			if (mReg.tileGrid != null)
			{
				mReg.tileGrid.Destroy();
			}
		}
		catch
		{
			// hack witout documented cause ... just destroy game object to get it working
		}
		// destroy battlefield
		Object.Destroy(mReg.battlefield);
	}

	public void SwitchOffMainMenu()
	{
		gameLogo.gameObject.SetActive(false);
		mainMenu.gameObject.SetActive(false);
		SetButtonMode(MODE_CANCEL);
	}

	public void SwitchOnMainMenu()
	{
		gameLogo.gameObject.SetActive(true);
		mainMenu.gameObject.SetActive(true);
		SetButtonMode(MODE_NONE);
	}
}

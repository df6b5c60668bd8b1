/*
 * Builds the shared SystemRegistry once, wires the scene's cameras, panels and HUD buttons into
 * it, then runs the per-frame game loop and the player's touch and mouse input. Start calls
 * InitOnce and then Run. InitOnce has to come first, because Run and every later frame read
 * mReg.game, mReg.camera and the other registry members it creates. Each Update either returns
 * early on a blocking flag or handles input and finishes the scenario when it is over. It then
 * recomputes the global busy flag and lets the command queue run. Taps go to HUD buttons, camp map
 * objects or ManagerAction.Execute through GridTap. Menu callbacks hand control back to the
 * battlefield.
 */
using UnityEngine;
using System;

public class GameController : MonoBehaviour {

	public Camera hudCamera;
	public Camera orthoCamera;
	public Camera messageCamera;
	public ScrollListCamera scrollListCamera;
    public PanelQuickInfo quickInfoPanel;
	public PanelMainMenu mainMenu;
	public PanelInGameMenu inGameMenu;
	public PanelInGameMenuCamp inGameMenuCamp;
	public PanelAction actionPanel;
	public PanelDecisionPoint decisionPanel;
	public PanelScenarioSelection panelScenarioSelection;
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
	public DlgYesNo dlgYesNo;
	public DlgMessage dlgMessage;
	public MessageDisplayer messageDisplayer;
	public ScreenSprite gameLogo;
	public AndroidBackButton platform;
	public FontBasic gameVersion;
	public FontBasic fullVersionTag;
	public CameraFade fader;
	public Boxit2.BoxitClient boxitClient;

	public FontHP textGridPosition;
	public FontHP textUsedSPM;

	/// <summary>
	/// Created in InitOnce. Only btnMagnify, btnMinify, btnNextAlly and btnMenu are hit-tested
	/// here. btnCancel, btnClose and btnHurryUp share btnNextAlly's position and differ only in
	/// which one is active, which GameService switches after AssignButtons.
	/// </summary>
	private Button btnMagnify;
	private Button btnMinify;
	private Button btnMenu;
	private Button btnNextAlly;
	private Button btnCancel;
	private Button btnClose;
	private Button btnHurryUp;

	private TileGridCamera tileGridCamera;

	/// <summary>
	/// Last cursor cell written to textGridPosition, so the text is rebuilt only when the cursor
	/// moves. It starts at (0,0).
	/// </summary>
	private Coord lastCursorCoord;
	
	private SystemRegistry mReg;

	/// <summary>
	/// Refreshed near the end of Update, after ProcessUserInput has run. The tap handling therefore
	/// sees the value from the previous frame.
	/// </summary>
	private bool isCharBusy;
	private bool isEffectBusy;

	/// <summary>
	/// Set when the primary button goes down. Cleared on release, when a second finger starts a
	/// pinch, or when a long tap has acted. This keeps a release from firing twice or after a
	/// pinch.
	/// </summary>
	private bool	mouseClickStarted;

	// game window size
	public int _gameWidth = 640;
	public int _gameHeight = 960;
	public float _scaleFactor = 1.0f;
	
	private Ray ray;
	private RaycastHit hit;
	private Touch t0;
	private Touch t1;
	/// <summary>
	/// Static and true from the moment a second finger lands until the touch count drops to one or
	/// zero. While true, all single-touch handling is skipped.
	/// </summary>
	static public bool flagMultiTouchActive = false;
	private Vector2 prevTouch = new Vector2(0f,0f);
	private Vector2 currTouch = new Vector2(0f,0f);
	private float touchDelta;
	/// <summary>
	/// Minimum change in finger distance, in pixels per frame, before a pinch zooms. Smaller jitter
	/// is ignored.
	/// </summary>
	private float sensitivity = 1.5f;
	private float timestampClickStarted;
	/// <summary>
	/// Seconds a press must be held before it counts as a long tap.
	/// </summary>
	private float LONG_TAP_TIMER = 0.7f;

	private void Start() {
		InitOnce();
		Run();
	}
   
	/// <summary>
	/// The setup steps share one try, so an exception skips the rest of them silently. Music and
	/// the main menu below still run.
	/// </summary>
	private void Run() {
		try {
			gameVersion.Init(mReg, mReg.game.orthoCamera);
			gameVersion.SetText("V. " + GameConfiguration.GAME_VERSION);
			gameVersion.SetPosition(0.03f, 0.96f, -1.1f);
			GameOptions.Load(mReg);

			// On Android, until the options carry the "converted" marker, options and slot info
			// are read with the JAVA reader and written back with the C# writer. GameOptions.Save
			// writes the marker, so this branch runs only until one save succeeds.
			if (Application.platform == RuntimePlatform.Android && !GameOptions.converted.Equals("converted")) {
				mReg.fileSource = Platform.JAVA;
				GameOptions.Load(mReg);

				// converted specific
				GameOptions.spawnProbabilityMin = 0;
				GameOptions.flagPermaKnockout = false;
				GameOptions.Save(mReg);

				GameSaveInfo gsInfo = mReg.pm.ReadSlotInfo();
				mReg.pm.SaveSlotInfo(gsInfo);

				// Restored so that all later reads use the C# format.
				mReg.fileSource = Platform.CSHARP;
			}

			// Own try so that a failing cloud client does not prevent the IAP setup below it.
			try {
				mReg.myCloud = new BoxitWrapper(mReg, boxitClient);
			}
			catch {
				if (GameConfiguration.IS_LOG_ON)
					Debug.Log("Exception GameController BoxitWrapper");
			}

			mReg.iap = IAPAlwaysFullVersion.GetInstance(mReg);
			mReg.game.SetFullVersionTag(mReg.iap.IsFullVersion());
		}
		catch {
			if (GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception GameController.Run");
		}

		// Outside the try, so music and the main menu appear even if setup threw.
		if (GameOptions.musicVol > 0) {
			mReg.mgrSound.SetActiveBattleMusic();
			mReg.mgrSound.PlayGameMusic();
		}

		DisplayMainMenu();
	}

	private void Update() {

		// Returning here also pauses the command queue and the scenario-end check, not just input.
		if (mReg.game.flagMainUpdateBlocked || mReg.game.flagCharPanelBlock || messageDisplayer.IsMessagePending()) {
			return;
		}

		if (mReg.game.isBattlefieldInputActive) {
			// Positive scroll zooms in, negative zooms out, one step per frame the wheel reports
			// movement.
			if (Input.GetAxis("Mouse ScrollWheel") > 0) {
				mReg.camera.Magnify(1.0f);
			}
			if (Input.GetAxis("Mouse ScrollWheel") < 0) {
				mReg.camera.Minify(1.0f);
			}

			ProcessUserInput();
		}
		
		// scenario finished
		if (mReg.sm.GetScenarioState() != ManagerScenario.STATE_ONGOING
		    &&  ! mReg.game.isBusy && mReg.sm.CanBeFinished()) {
			// Cleared before FinishScenario so the finish runs once, and only when nothing was
			// busy in the previous frame.
			mReg.sm.SetCanBeFinished(false);
			mReg.game.FinishScenario();
		}

		// During the AI turn, or while an action is past its start state, the camera follows the
		// cursor. Otherwise the player may drag freely.
		if ( ! mReg.game.IsUserTurn() && mReg.action.GetState() != ManagerAction.ST_START) {
			mReg.camera.Lock(mReg.cursor.transform);
		}
		else {
			mReg.camera.Unlock();
		}

		if (mReg.game.IsHurryUp()) {
			// In hurry-up mode effects are purged before the busy check, so they no longer hold
			// back the command queue.
			mReg.effects.Purge();
		}

		isEffectBusy = mReg.effects.IsBusy();
		isCharBusy = mReg.charList.IsBusy();
		
		// The busy flag combines chars, effects, cursor and quick-info panel. ProcessCommands
		// receives it and returns the value that the rest of the frame and the next one use.
		mReg.game.isBusy = isCharBusy || isEffectBusy || mReg.cursor.IsBusy() || mReg.game.panelQuickInfo.IsBusy();
		mReg.game.isBusy = mReg.cmdQueue.ProcessCommands(mReg.game.isBusy, mReg.game.IsHurryUp());

		if ( ! mReg.game.isBusy) {
			// Critical input is released only once the whole system is idle.
			mReg.action.bCriticalUserInput = false;
		}
		
		if ( ! lastCursorCoord.Equals(mReg.cursor.GetXY())) {
			textGridPosition.SetText("(" + mReg.cursor.GetX() + "," + mReg.cursor.GetY() + ")");
			
			lastCursorCoord.Set(mReg.cursor.GetX(), mReg.cursor.GetY());
		}
	}
    
	protected void ProcessUserInput() {
		if (Input.touchCount == 2) {
			t0 = Input.GetTouch(0);
			t1 = Input.GetTouch(1);
			
			if (t0.phase == TouchPhase.Began || t1.phase == TouchPhase.Began) {
				flagMultiTouchActive = true;
				mouseClickStarted = false;
			}
			
			// Vector between the two fingers now and in the previous frame. For example, a current
			// distance of 100 px against 96 px gives a touchDelta of 4, which exceeds 1.5 and
			// calls Magnify(Time.deltaTime * 4 * zoomSensitivity).
			currTouch = t0.position - t1.position;
			prevTouch = (t0.position - t0.deltaPosition) - (t1.position - t1.deltaPosition);

			touchDelta = currTouch.magnitude - prevTouch.magnitude;
			if (touchDelta > sensitivity) {
				mReg.camera.Magnify(Time.deltaTime * touchDelta * GameOptions.zoomSensitivity);
			}
			else if (touchDelta < -sensitivity) {
				mReg.camera.Minify(Time.deltaTime * -touchDelta * GameOptions.zoomSensitivity);
			}

			// A pinch frame never reaches tap handling or the camera's own drag input.
			return;
		}

		// user taps with one one finger, while another one does still touch the screen
		if (flagMultiTouchActive) {
			if (Input.touchCount <= 1) {
				flagMultiTouchActive = false;
				// when one finger stops tapping, we want to focus on the finger that has still kept touching
				if (Input.touchCount == 1) {
					// Re-anchors the drag on the finger still down, so the camera does not jump
					// when the pinch ends.
					mReg.camera.FixDragOriginAfterPinch(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
				}
			}

			return;
		}
		
		if (Input.GetMouseButtonDown(0)) {
			mouseClickStarted = true;

			// long tap functionality: timestamp
			timestampClickStarted = Time.time;
		}

		// a long tap moves the active char to an empty field, shows map object panels
		// or displays the char info of an ally or enemy
		if (mReg.game.IsUserTurn() && !mReg.game.isBusy && (Input.GetMouseButton(0) && mouseClickStarted)) {
			// long tap on an empty field while an action is active: move there
			if (Time.time - timestampClickStarted > LONG_TAP_TIMER && !tileGridCamera.IsDragActive()) {
				Coord coordMove = null;

				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out hit)) {
					coordMove = mReg.tileGrid.GetHitPosition(hit);
				}

				// With an action already underway (not UI_STATE_START), a long tap on an empty
				// cell moves the active char there.
				if (mReg.action.uiState != ManagerAction.UI_STATE_START && mReg.charList.Get(coordMove) == null) {
					mReg.game.previouslyTappedGridPos.Set(mReg.cursor.GetX(), mReg.cursor.GetY());
					mReg.cursor.SetXY(coordMove);
					mouseClickStarted = false;
					mReg.action.Move();
				}
			}

			// This second check needs UI_STATE_START. The first needs a different state, so on a
			// given evaluation only one of them matches the current uiState.
			if (Time.time - timestampClickStarted > LONG_TAP_TIMER && !tileGridCamera.IsDragActive()) {
				
				/**
				 * ============== 1. map objects ================
				 */
				Coord coordCampObj = null;
				
				// First see where the player tapped
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out hit)) {
					coordCampObj = mReg.tileGrid.GetHitPosition(hit);
				}
				
				// A long tap on a decision-point object during an ongoing scenario opens its panel
				// instead of a char panel, and it takes precedence over a char on the same cell.
				if (coordCampObj != null && mReg.objList.IsType(ObjList.ACTION_DECISION_POINT_NEXT_SCEN_OR_DISPLAY_ALLY, coordCampObj.GetX(), coordCampObj.GetY())
				    && mReg.sm.GetScenarioState() == ManagerScenario.STATE_ONGOING 
				    && mReg.action.uiState == ManagerAction.UI_STATE_START) {

					// just deactivate any range tiles
					mReg.mat.RemoveRangeTilesMov();
					mReg.mat.RemoveRangeTilesSPMAttack();
					mReg.game.previouslyTappedGridPos.Set(mReg.cursor.GetX(), mReg.cursor.GetY());
					mReg.cursor.SetXY(coordCampObj);
					mouseClickStarted = false;
					mReg.game.ShowCharPanel(false);
					
					// Returning also skips tileGridCamera.ProcessUserInput for this frame.
					return; // abort ray hit check for characters
				}
				
				
				
				/**
				 * ============ 2. ally or enemy char =========
				 */
				Char character;
				character = mReg.charList.Get(coordCampObj);
				
				if (character != null && mReg.sm.GetScenarioState() == ManagerScenario.STATE_ONGOING
				    && mReg.action.GetUIState() == ManagerAction.UI_STATE_START) {

					// just deactivate any range tiles
					mReg.mat.RemoveRangeTilesMov();
					mReg.mat.RemoveRangeTilesSPMAttack();
					mReg.game.previouslyTappedGridPos.Set(mReg.cursor.GetX(), mReg.cursor.GetY());
					mReg.cursor.SetXY(coordCampObj);
					mouseClickStarted = false;
					// Long-tapping any char, ally or enemy, opens the character view at that cell.
					mReg.game.MenuActionCharacters();
					
					return;
				}
			}
		}
		
		// Release of a press that survived the long-tap and pinch checks.
		if (mouseClickStarted && ! Input.GetMouseButton(0)) {
			mouseClickStarted = false;
			
			// Click was a tap
			if ( ! tileGridCamera.IsDragActive()) {
				
				// first, check whether a button was hit
				if (btnMagnify.HitTest(Input.mousePosition)) {
					// The three buttons are tested independently, not as else-if, and work even
					// outside the user's turn.
					Magnify();
				}
				if (btnMinify.HitTest(Input.mousePosition)) {
					Minify();
				}
				if (btnNextAlly.HitTest(Input.mousePosition)) {
					RightButtonPressed();
				}
				// then if the user is allowed to operate on the battlefield
				if (mReg.game.IsUserTurn() && !mReg.action.bCriticalUserInput && !isCharBusy) {
					if (!mReg.game.isBusy && btnMenu.HitTest(Input.mousePosition)) {
						if (mReg.cmps.IsCampScenario(mReg.sm.GetScenId())) {
							ShowInGameMenuCamp();
						}
						else {
							ShowInGameMenu();
						}
					}
					// if the user did execute the click within the battlefield area
					if (Input.mousePosition.y >= (Camera.main.rect.y * Screen.height)) {
						ray = Camera.main.ScreenPointToRay(Input.mousePosition);
						if (Physics.Raycast(ray, out hit)) {
							Coord gridPos = mReg.tileGrid.GetHitPosition(hit);

							GridTap(gridPos.GetX(), gridPos.GetY());
						}
					}				
				}
			} 
		}
		
		
		// Reached unless a pinch, multi-touch or long-tap branch returned earlier.
		tileGridCamera.ProcessUserInput();
	}
     
	private void InitOnce() {
		try {
			mReg = new SystemRegistry();
			
			mReg.fader = fader;
			
			// Ratio of the real screen size to the reference size, scaled by _scaleFactor.
			mReg.scaleX = _scaleFactor * ((float) (Screen.width) / (float) _gameWidth);
			mReg.scaleY = _scaleFactor * ((float) (Screen.height) / (float) _gameHeight);

			mReg.screenWidthGame = _gameWidth;
			mReg.screenHeightGame = _gameHeight;
			
			// Half the screen height as orthographic size gives one world unit per pixel on these
			// cameras. The integer division drops half a pixel on odd heights.
			orthoCamera.orthographicSize = Screen.height / 2;
			scrollListCamera.GetComponent<Camera>().orthographicSize = Screen.height / 2;
			messageCamera.GetComponent<Camera>().orthographicSize = Screen.height / 2;

			textGridPosition.Init(mReg, orthoCamera.GetComponent<Camera>());
			textGridPosition.EnforceRenderQueue(0);
			textGridPosition.SetPosition(0.015f, 0.705f, -0.1f);
			
			textUsedSPM.Init(mReg, orthoCamera.GetComponent<Camera>());
			textUsedSPM.EnforceRenderQueue(0);

			// Created before the buttons and text widgets below, which read mReg.game.orthoCamera.
			mReg.game = new GameService(mReg, textGridPosition, textUsedSPM, hudCamera, orthoCamera, scrollListCamera, quickInfoPanel, actionPanel, decisionPanel, panelCharPool, panelItemMerchant,
				panelMissionDescription, panelMissionResult, panelCampaign, panelOptions, panelCharacterStats, panelCharacterInv,
				panelCharacterSkills, panelItemEquipping, panelItemManager, panelMercenaryMarket, dlgYesNo, dlgMessage, panelImport, panelLoadSave,
				messageDisplayer, mainMenu, gameLogo, panelScenarioSelection, fullVersionTag);

			mReg.cfg = new GameConfiguration();

			platform.Init(mReg);

			gameLogo.Init(mReg, mReg.game.orthoCamera);
			gameLogo.SetPosition(0f, 0f, 1f);
			
			// find .asset objects, GameObjects
			mReg.factory = GameObject.Find("PrefabFactory").GetComponent<PrefabFactory>();
			mReg.mgrSound = GameObject.Find("ManagerSound").GetComponent<ManagerSound>();
			mReg.battlefield = GameObject.Find("Battlefield");
			mReg.hud = GameObject.Find("HUD");
			
			// A 1x1 grid of LandscapeType.NULL, so the camera and cursor have a grid to initialise
			// against before any scenario loads.
			mReg.tileGrid = mReg.factory.CreateTileGrid(mReg, LandscapeType.NULL, new int[,] { { 1 } });
			tileGridCamera = Camera.main.GetComponent<TileGridCamera>();
			
			mReg.cameraMessage = messageCamera;
			mReg.camera = tileGridCamera;
			tileGridCamera.Init(mReg.tileGrid);
			
			mReg.cursor = mReg.factory.CreateCursor(mReg);
			// Hidden until a scenario activates it.
			mReg.cursor.SetActive(false);

			mReg.effects = new EffectList();

			lastCursorCoord = new Coord(0, 0);

			mReg.charList = new CharList(mReg);
			mReg.buffList = new BuffList(mReg);

			mReg.allyPool = new CharPool(mReg, Faction.ALLY);
			mReg.enemyPool = new CharPool(mReg, Faction.ENEMY);
			mReg.sm = new ManagerScenario(mReg);
			
			mReg.cmdQueue = new CommandQueue(mReg);

			mReg.objList = new ObjList(mReg);

			mReg.rangeTilesMov = new CoordList();
			mReg.rangeTilesSPMAttack = new CoordList();
			mReg.affectedAreaTiles = new CoordList();

			mReg.items = new ManagerItems(mReg);
			mReg.cmps = new Campaigns(mReg);

			mReg.pm = new ManagerPersistency(mReg);
			mReg.action = new ManagerAction(mReg, actionPanel);
			
			btnMenu = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera, "btn_small.png", 1.0f);
			btnMenu.transform.parent = mReg.hud.transform;
			btnMenu.SetActive(true);
			btnMenu.SetText("Menu");
			btnMenu.SetPosition(0f, 0.8805f, -1.0f);

			btnNextAlly = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera, "btn_small.png", 1.0f);
			btnNextAlly.transform.parent = mReg.hud.transform;
			btnNextAlly.SetActive(true);
			btnNextAlly.SetText("Next Ally");
			btnNextAlly.SetPosition(0.719f, 0.8805f, -1.0f);

			btnCancel = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera, "btn_small.png", 1.0f);
			btnCancel.transform.parent = mReg.hud.transform;
			btnCancel.SetActive(false);
			btnCancel.SetText("Cancel");
			btnCancel.SetPosition(0.719f, 0.8805f, -1.0f);

			btnClose = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera, "btn_small.png", 1.0f);
			btnClose.transform.parent = mReg.hud.transform;
			btnClose.SetActive(false);
			btnClose.SetText("Close");
			btnClose.SetPosition(0.719f, 0.8805f, -1.0f);
			
			btnHurryUp = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera, "btn_small.png", 1.0f);
			btnHurryUp.transform.parent = mReg.hud.transform;
			btnHurryUp.SetActive(false);
			btnHurryUp.SetText("Hurry Up");
			btnHurryUp.SetPosition(0.719f, 0.8805f, -1.0f);
			
			btnMinify = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera, "btnmagnifyminus.png", 1.0f);
			btnMinify.transform.parent = mReg.hud.transform;
			btnMinify.SetActive(true);
			btnMinify.SetPosition(0.305f, 0.891f, -1.0f);
			
			btnMagnify = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera, "btnmagnifyplus.png", 1.0f);
			btnMagnify.transform.parent = mReg.hud.transform;
			btnMagnify.SetActive(true);
			btnMagnify.SetPosition(0.5f, 0.891f, -1.0f);

			// GameService takes over switching between these buttons through SetButtonMode.
			mReg.game.AssignButtons(btnMenu, btnNextAlly, btnCancel, btnClose, btnHurryUp, btnMagnify, btnMinify);

			SPMMini.SetReg(mReg);
			
			quickInfoPanel.Init(mReg);

			messageDisplayer.Init(mReg);
		}
		catch {
			if (GameConfiguration.IS_LOG_ON)
				Debug.Log("Exception GameController.InitOnce");
		}
	}

	protected void Magnify() {
		tileGridCamera.Magnify();
	}

	protected void Minify() {
		tileGridCamera.Minify();
	}

	/**
	 * Call this method if the user hits the in-game menu.
	 */
	protected void ShowInGameMenu() {
		// The menu opens only when no action is underway.
		if (mReg.action.GetUIState() != ManagerAction.UI_STATE_START) {
			return;
		}

		mReg.game.SetButtonMode(GameService.MODE_NONE);
		// Battlefield input stays off until the callback restores it or a menu action takes over.
		mReg.game.isBattlefieldInputActive = false;
	
		inGameMenu.Show(mReg, new GUICallbackDelegate(InGameMenuCallbackHandler));
	}

	/// <summary>
	/// Only the default case, closing the menu, re-enables battlefield input here. The other items
	/// leave the state to the GameService action they call.
	/// </summary>
	public void InGameMenuCallbackHandler(int selectedItem) {
		switch (selectedItem) {
		// character manager
		case PanelInGameMenu.ITEM_CHARACTERS:
			mReg.game.MenuActionCharacters();
			break;
		// user wants to see about current mission
		case PanelInGameMenu.ITEM_MISSION:
			mReg.game.SwitchOffBattlefield();
			// The Next Ally button mode is set right after the description is requested, while
			// input is still off.
			mReg.sm.DisplayScenarioDescription(false, new GUICallbackDelegate(mReg.game.CallbackScenarioDescriptionFromBattlfefield));
			mReg.game.SetButtonMode(GameService.MODE_NEXT_ALLY);
			break;
		// end turn
		case PanelInGameMenu.ITEM_END_TURN:
			mReg.game.MenuActionEndTurn();
			break;
		// retreat
		case PanelInGameMenu.ITEM_RETREAT:
			mReg.game.MenuActionRetreat();
			break;
		// exit
		case PanelInGameMenu.ITEM_EXIT:
			mReg.game.MenuActionExit();
			break;
		// close
		default:
			mReg.game.isBattlefieldInputActive = true;
			mReg.game.SetButtonMode(GameService.MODE_NEXT_ALLY);
			break;
		}
	}
	
	/**
	 * Call this method if the user hits the in-game menu within the camp.
	 */
	protected void ShowInGameMenuCamp() {
		mReg.game.SetButtonMode(GameService.MODE_NONE);
		mReg.game.isBattlefieldInputActive = false;
	
		inGameMenuCamp.Show(mReg, new GUICallbackDelegate(InGameMenuCampCallbackHandler));
	}

	public void InGameMenuCampCallbackHandler(int selectedItem) {
		switch (selectedItem) {
		// save
		case PanelInGameMenuCamp.ITEM_SAVE_GAME:
			mReg.game.MenuActionSave();
			break;
		// load
		case PanelInGameMenuCamp.ITEM_LOAD_GAME:
			mReg.game.MenuActionLoad();
			break;
		// exit
		case PanelInGameMenuCamp.ITEM_EXIT:
			mReg.game.MenuActionExit();
			break;
		// close
		default:
			mReg.game.isBattlefieldInputActive = true;
			mReg.game.SetButtonMode(GameService.MODE_NEXT_ALLY);
			break;
		}
	}

	protected void RightButtonPressed() {
		// in hurry up mode, we would handle with input
		if (mReg.game.IsHurryUpMode()) {
			mReg.game.SetButtonMode(GameService.MODE_NEXT_ALLY);
			mReg.game.ActionHurryUp();
		}

		if ( ! mReg.game.IsUserTurn()) {
			return;
		}
		
		// click on cursor while char is active will usually cancel the targeting action
		if (mReg.game.IsCancelMode() && !mReg.game.isBusy) {
			// If Cancel throws, the exception is swallowed and control falls through to the
			// next-ally check.
			try {
				mReg.action.Cancel();
				return;
			}
			catch {
				
			}
		}

		if (mReg.game.IsNextAllyMode() && !mReg.game.isBusy) {
			try {
				mReg.mgrSound.PlaySound(GameConfiguration.SOUND_BTN_CLICK);
			}
			catch {
				
			}
			// A false result triggers exactly one more call to ActionNextAlly.
			if (!mReg.game.ActionNextAlly()) {
				mReg.game.ActionNextAlly();
			}
		}
	}
	
	/**
	 * Emulates the user clicking with the mouse pointer on the Grid, targeting the cell (gridX, gridY).
	 * 
	 * A cell is just a char position; a cursor may point to a cell, which is not currently occupied by a char.
	 * 
	 * So basically allows to target a position, where a char may be move on, attacked on, or supported on.		
	 */
	protected void GridTap(int gridX, int gridY) {

		// first, check whether the user taped outside of the grid
		if (gridX < 1 || gridY < 1
		    || gridX > mReg.tileGrid.GetColsCount() || gridY > mReg.tileGrid.GetRowsCount()) {
			return;
		}

		// The old cursor cell is saved before the cursor moves to the tapped one.
		mReg.game.previouslyTappedGridPos.Set(mReg.cursor.GetX(), mReg.cursor.GetY());
		mReg.cursor.SetXY(gridX, gridY);
		
		// allow to open a unit barracks
		if (mReg.ce.GetCharacterCursored() == null
		    && mReg.objList.IsAllyBarracks(mReg.cursor.GetX(), mReg.cursor.GetY())
		    && mReg.action.uiState == ManagerAction.UI_STATE_START) {
			mReg.mat.RemoveRangeTilesMov();
			mReg.mat.RemoveRangeTilesSPMAttack();
			mReg.game.ShowCharPanel(false);
			
			return; // abort ray hit check for characters
		}

		// Click on decision point
		if (mReg.cmps.IsCampScenario(mReg.sm.GetScenId())) {
			if (mReg.ce.GetCharacterCursored() == null
			    && mReg.objList.IsDecisionPoint(mReg.cursor.GetX(), mReg.cursor.GetY())
			    && mReg.action.uiState == ManagerAction.UI_STATE_START) {
				mReg.game.ShowDecisionPanel();
				
				return;
			}
			// Click on load game point
			else if (mReg.objList.IsLoadGame(mReg.cursor.GetX(), mReg.cursor.GetY())) {
				mReg.game.SetButtonMode(GameService.MODE_NONE);
				try {
					mReg.game.MenuActionLoad();
				}
				catch {
					// do nothing
				}
				
				return;
			}
			// Click on save game point
			else if (mReg.objList.IsSaveGame(mReg.cursor.GetX(), mReg.cursor.GetY())) {
				mReg.game.SetButtonMode(GameService.MODE_NONE);
				mReg.game.MenuActionSave();
				
				return;
			}
			// Click on options point
			else if (mReg.objList.IsOptions(mReg.cursor.GetX(), mReg.cursor.GetY())) {
				mReg.game.SetButtonMode(GameService.MODE_CLOSE);
				mReg.game.MenuActionOptions(true);
				
				return;
			}
		}

		try {
			// All other taps go to the current action, which decides whether to move, attack or
			// support. Its exceptions are swallowed.
			mReg.action.Execute();
		}
		catch {
			// do nothing
		}
	}

	private void DisplayMainMenu() {
		// While this flag is set, Update returns immediately, so the battlefield stays frozen
		// behind the main menu.
		mReg.game.flagMainUpdateBlocked = true;
		
		mReg.game.SwitchOffBattlefield();
		mReg.game.SwitchOnMainMenu();

		mainMenu.Show(mReg, new GUICallbackDelegate(mReg.game.CallbackMainMenu));
	}
}

// The start: builds what King's Turn's Unity scene would hold, runs the frame loop, feeds input and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

namespace KingsTurn.Host
{
	/// <summary>
	/// Builds the game objects and wires them into GameController, keeps every object it makes in
	/// sceneObjects so Dispose can remove them, and drives frames and input from text commands. It
	/// also turns what the cameras show into sorted text lines.
	/// </summary>
	public class Scene : IDisposable
	{
		public const int SCREEN_WIDTH = 640;
		public const int SCREEN_HEIGHT = 960;

		/// <summary>
		/// Each camera draws one layer. GetCameraName turns these layers into the section headings
		/// of the printed screen. LAYER_HUD has no heading of its own and prints as "layer 5".
		/// </summary>
		private const int LAYER_MAIN = 0;
		private const int LAYER_HUD = 5;
		private const int LAYER_ORTHO = 8;
		private const int LAYER_MESSAGE = 9;
		private const int LAYER_SCROLL_LIST = 10;

		/// <summary>
		/// Hold and wait times are measured by the wall clock, not by frame count. Each frame
		/// sleeps FRAME_MILLISECONDS, so a 0.05 s tap spans at most about ten frames, and Wait
		/// stops after 0.6 s of an unchanged, idle screen or after 60 s in all.
		/// </summary>
		private const float TAP_SECONDS = 0.05f;
		private const float LONG_TAP_SECONDS = 1.0f;
		private const int DRAG_STEPS = 10;
		private const float IDLE_SECONDS = 0.6f;
		private const float WAIT_MAX_SECONDS = 60f;
		private const int FRAME_MILLISECONDS = 5;

		/// <summary>
		/// BANNERS is indexed by the frame number of the "msg_victory_defeat" sprite in
		/// GetFrameName: frame 0 prints victory, 1 defeat and 2 player turn.
		/// </summary>
		private static readonly string[] BANNERS = { "victory", "defeat", "player turn" };
		/// <summary>
		/// These read private fields of ScreenSprite by reflection. If those fields are renamed,
		/// GetField gives null and GetFrameName throws when it reads them.
		/// </summary>
		private static readonly FieldInfo SPRITE_COLS = typeof(ScreenSprite).GetField("colsCount", BindingFlags.Instance | BindingFlags.NonPublic);
		private static readonly FieldInfo SPRITE_ROWS = typeof(ScreenSprite).GetField("rowsCount", BindingFlags.Instance | BindingFlags.NonPublic);

		public GameController controller;
		public Camera mainCamera;
		public ScrollListCamera scrollListCamera;

		/// <summary>
		/// Kept inactive, so the prefab templates parented to it stay out of the active hierarchy
		/// while remaining in sceneObjects.
		/// </summary>
		private GameObject prefabs;
		private List<GameObject> sceneObjects = new List<GameObject>();

		/// <summary>
		/// Sets the process-wide screen size, data path and platform before any component is made.
		/// Android mode is chosen only when an external storage directory is given.
		/// Directory.CreateDirectory does nothing when the folder already exists.
		/// </summary>
		public static Scene Build(string dataDir, string androidStorageDir, string cloudDir)
		{
			Screen.width = SCREEN_WIDTH;
			Screen.height = SCREEN_HEIGHT;
			Directory.CreateDirectory(dataDir);
			Application.persistentDataPath = dataDir;
			if (androidStorageDir != null) {
				Directory.CreateDirectory(androidStorageDir);
				Application.platform = RuntimePlatform.Android;
				AndroidJavaObject.externalStorageDirectory = androidStorageDir;
			}
			else {
				Application.platform = RuntimePlatform.LinuxPlayer;
			}
			GameConfiguration.IS_LOG_ON = true;

			// An empty list still destroys whatever the engine holds, so a second Build in the
			// same process starts from an empty scene.
			Unload(new List<GameObject>());
			Scene scene = new Scene();
			scene.Create(cloudDir);
			return scene;
		}

		/// <summary>
		/// Every object is made through NewObject so Dispose can destroy it. The controller's
		/// references are set by plain field assignment: cameras, panels, dialogs, HUD fonts, the
		/// prefab factory and sound.
		/// </summary>
		private void Create(string cloudDir)
		{
			// GameController first: its Start builds what the other Starts read
			GameObject goController = NewObject("GameController");
			controller = goController.AddComponent<GameController>();

			prefabs = NewObject("Prefabs");
			prefabs.SetActive(false);

			// Viewport rects count y from the bottom. The perspective main camera takes the top
			// 70% of the screen, pixel rows 288 to 960, and the HUD camera takes the bottom 0 to
			// 288.
			mainCamera = CreateCamera("Main Camera", LAYER_MAIN, false, new Rect(0f, 0.3f, 1f, 0.7f), new Vector3(0f, 0f, -700f));
			mainCamera.gameObject.AddComponent<TileGridCamera>();
			Camera hudCamera = CreateCamera("HUD Camera", LAYER_HUD, true, new Rect(0f, 0f, 1f, 0.3f), new Vector3(0f, 0f, -10f));
			Camera orthoCamera = CreateCamera("Ortho Camera", LAYER_ORTHO, true, new Rect(0f, 0f, 1f, 1f), new Vector3(0f, 0f, -10f));
			Camera messageCamera = CreateCamera("Message Camera", LAYER_MESSAGE, true, new Rect(0f, 0f, 1f, 1f), new Vector3(0f, 0f, -10f));
			// The scroll list viewport runs from y 0.12 to 0.88, pixels 115.2 to 844.8. The bar
			// and slider sit on the ortho layer and are drawn over the whole screen, while the
			// cursor is on the scroll list layer with the list itself.
			Camera scrollCamera = CreateCamera("Scroll List Camera", LAYER_SCROLL_LIST, true, new Rect(0f, 0.12f, 1f, 0.76f), new Vector3(0f, 0f, -10f));
			scrollListCamera = scrollCamera.gameObject.AddComponent<ScrollListCamera>();
			scrollListCamera.scrollBar = CreateSceneSprite("scroll bar", null, LAYER_ORTHO, 16, 560);
			scrollListCamera.scrollSlider = CreateSceneSprite("scroll slider", null, LAYER_ORTHO, 48, 96);
			scrollListCamera.selectionCursor = CreateSceneSprite("selection cursor", null, LAYER_SCROLL_LIST, 600, 160);
			scrollListCamera.SetActive(false);

			controller.hudCamera = hudCamera;
			controller.orthoCamera = orthoCamera;
			controller.messageCamera = messageCamera;
			controller.scrollListCamera = scrollListCamera;

			// Each panel is created on the ortho layer and left inactive by CreatePanel.
			controller.quickInfoPanel = CreatePanel<PanelQuickInfo>("PanelQuickInfo");
			controller.mainMenu = CreatePanel<PanelMainMenu>("PanelMainMenu");
			controller.inGameMenu = CreatePanel<PanelInGameMenu>("PanelInGameMenu");
			controller.inGameMenuCamp = CreatePanel<PanelInGameMenuCamp>("PanelInGameMenuCamp");
			controller.actionPanel = CreatePanel<PanelAction>("PanelAction");
			controller.decisionPanel = CreatePanel<PanelDecisionPoint>("PanelDecisionPoint");
			controller.panelScenarioSelection = CreatePanel<PanelScenarioSelection>("PanelScenarioSelection");
			controller.panelCharPool = CreatePanel<PanelCharPool>("PanelCharPool");
			controller.panelItemMerchant = CreatePanel<PanelItemMerchant>("PanelItemMerchant");
			controller.panelMissionDescription = CreatePanel<PanelMissionDescription>("PanelMissionDescription");
			controller.panelMissionResult = CreatePanel<PanelMissionResult>("PanelMissionResult");
			controller.panelCampaign = CreatePanel<PanelCampaign>("PanelCampaign");
			controller.panelOptions = CreatePanel<PanelOptions>("PanelOptions");
			controller.panelCharacterStats = CreatePanel<PanelCharacterStats>("PanelCharacterStats");
			controller.panelCharacterInv = CreatePanel<PanelCharacterInv>("PanelCharacterInv");
			controller.panelCharacterSkills = CreatePanel<PanelCharacterSkills>("PanelCharacterSkills");
			controller.panelItemEquipping = CreatePanel<PanelItemEquipping>("PanelItemEquipping");
			controller.panelItemManager = CreatePanel<PanelItemManager>("PanelItemManager");
			controller.panelMercenaryMarket = CreatePanel<PanelMercenaryMarket>("PanelMercenaryMarket");
			controller.panelImport = CreatePanel<PanelImport>("PanelImport");
			controller.panelLoadSave = CreatePanel<PanelLoadSave>("PanelLoadSave");

			// The dialog's bars, buttons and fonts are parented to the dialog object, so they
			// leave the active hierarchy whenever the dialog is deactivated.
			DlgYesNo dlgYesNo = CreatePanel<DlgYesNo>("DlgYesNo");
			dlgYesNo.bgTitleBar = CreateSceneSprite("dialog title bar", dlgYesNo.gameObject, LAYER_ORTHO, 560, 60);
			dlgYesNo.bgMiddleBar = CreateSceneSprite("dialog middle bar", dlgYesNo.gameObject, LAYER_ORTHO, 560, 400);
			dlgYesNo.bgBottomBar = CreateSceneSprite("dialog bottom bar", dlgYesNo.gameObject, LAYER_ORTHO, 560, 60);
			dlgYesNo.btnYes = CreateSceneSprite("Yes", dlgYesNo.gameObject, LAYER_ORTHO, 160, 80);
			dlgYesNo.btnNo = CreateSceneSprite("No", dlgYesNo.gameObject, LAYER_ORTHO, 160, 80);
			dlgYesNo.font = CreateSceneFont<FontBasic>("dialog text", dlgYesNo.gameObject, LAYER_ORTHO);
			dlgYesNo.fontHeader = CreateSceneFont<FontBasic>("dialog header", dlgYesNo.gameObject, LAYER_ORTHO);
			controller.dlgYesNo = dlgYesNo;

			DlgMessage dlgMessage = CreatePanel<DlgMessage>("DlgMessage");
			dlgMessage.bgTitleBar = CreateSceneSprite("dialog title bar", dlgMessage.gameObject, LAYER_ORTHO, 560, 60);
			dlgMessage.bgMiddleBar = CreateSceneSprite("dialog middle bar", dlgMessage.gameObject, LAYER_ORTHO, 560, 400);
			dlgMessage.bgBottomBar = CreateSceneSprite("dialog bottom bar", dlgMessage.gameObject, LAYER_ORTHO, 560, 60);
			dlgMessage.font = CreateSceneFont<FontBasic>("dialog text", dlgMessage.gameObject, LAYER_ORTHO);
			dlgMessage.fontHeader = CreateSceneFont<FontBasic>("dialog header", dlgMessage.gameObject, LAYER_ORTHO);
			controller.dlgMessage = dlgMessage;

			controller.messageDisplayer = NewObject("MessageDisplayer").AddComponent<MessageDisplayer>();
			// The logo covers the full 640x960 screen.
			controller.gameLogo = CreateSceneSprite("logo", null, LAYER_ORTHO, SCREEN_WIDTH, SCREEN_HEIGHT);
			controller.platform = NewObject("Platform").AddComponent<AndroidBackButton>();
			controller.gameVersion = CreateSceneFont<FontBasic>("gameVersion", null, LAYER_ORTHO);
			controller.fullVersionTag = CreateSceneFont<FontBasic>("fullVersionTag", null, LAYER_ORTHO);
			controller.fader = NewObject("Fader").AddComponent<CameraFade>();
			Boxit2.BoxitClient boxitClient = NewObject("BoxitClient").AddComponent<Boxit2.BoxitClient>();
			// The folder given with --cloud, or the default one Main chose.
			boxitClient.cloudFolder = cloudDir;
			controller.boxitClient = boxitClient;

			// The two HP fonts are children of this HUD object and are placed on the ortho layer.
			GameObject hud = NewObject("HUD");
			hud.layer = LAYER_ORTHO;
			controller.textGridPosition = CreateSceneFont<FontHP>("textGridPosition", hud, LAYER_ORTHO);
			controller.textUsedSPM = CreateSceneFont<FontHP>("textUsedSPM", hud, LAYER_ORTHO);

			NewObject("Battlefield");
			CreatePrefabFactory();
			CreateManagerSound();
		}

		/// <summary>
		/// Any object not made here is missing from sceneObjects and is reached by Dispose only
		/// through Unload's engine-wide search.
		/// </summary>
		private GameObject NewObject(string name)
		{
			GameObject go = new GameObject(name);
			sceneObjects.Add(go);
			return go;
		}

		/// <summary>
		/// orthographicSize is half the view height in world units. With 960 / 2 = 480 (integer
		/// division), a full-screen orthographic camera shows one world unit per pixel. The main
		/// camera also gets this size, but it ignores it because it is not orthographic.
		/// </summary>
		private Camera CreateCamera(string name, int layer, bool orthographic, Rect rect, Vector3 position)
		{
			GameObject go = NewObject(name);
			go.layer = layer;
			go.transform.position = position;
			Camera camera = go.AddComponent<Camera>();
			camera.orthographic = orthographic;
			camera.rect = rect;
			camera.orthographicSize = SCREEN_HEIGHT / 2;
			return camera;
		}

		/// <summary>
		/// The component is added while the object is active, and the object is deactivated
		/// afterwards, so every panel starts hidden.
		/// </summary>
		private T CreatePanel<T>(string name) where T : MonoBehaviour
		{
			GameObject go = NewObject(name);
			go.layer = LAYER_ORTHO;
			T panel = go.AddComponent<T>();
			go.SetActive(false);
			return panel;
		}

		private static Material CreateMaterial(string name, Texture texture)
		{
			Material material = new Material();
			material.name = name;
			material.mainTexture = texture;
			return material;
		}

		private static Texture CreateTexture(string name, int width, int height)
		{
			Texture2D texture = new Texture2D(width, height);
			texture.name = name;
			return texture;
		}

		private static void AddRenderer(GameObject go, Material material)
		{
			go.AddComponent<MeshFilter>();
			MeshRenderer renderer = go.AddComponent<MeshRenderer>();
			renderer.sharedMaterial = material;
		}

		/// <summary>
		/// The texture carries the sprite's own name and size. GetTextureName prints that name, so
		/// the screen lists the sprite as, for example, "sprite scroll bar". The parent is set
		/// after the components are added.
		/// </summary>
		private ScreenSprite CreateSceneSprite(string name, GameObject parent, int layer, int width, int height)
		{
			GameObject go = NewObject(name);
			go.layer = layer;
			AddRenderer(go, CreateMaterial(name, CreateTexture(name, width, height)));
			ScreenSprite sprite = go.AddComponent<ScreenSprite>();
			if (parent != null) {
				go.transform.parent = parent.transform;
			}
			return sprite;
		}

		/// <summary>
		/// Each call makes eight new materials, each with its own 1024x128 texture named "font". No
		/// two fonts share a set.
		/// </summary>
		private static Material[] CreateColorMaterials()
		{
			Material[] colors = new Material[8];
			for (int i = 0; i < colors.Length; i++) {
				colors[i] = CreateMaterial("font color " + i, CreateTexture("font", 1024, 128));
			}
			return colors;
		}

		/// <summary>
		/// A null parent leaves the font at the top of the hierarchy.
		/// </summary>
		private T CreateSceneFont<T>(string name, GameObject parent, int layer) where T : ScreenFontBaseClass
		{
			GameObject go = NewObject(name);
			go.layer = layer;
			T font = AddFont<T>(go);
			if (parent != null) {
				go.transform.parent = parent.transform;
			}
			return font;
		}

		private GameObject CreatePrefab(string name)
		{
			GameObject go = NewObject(name);
			go.transform.parent = prefabs.transform;
			return go;
		}

		/// <summary>
		/// The material's texture comes from Resources under "textures/". A missing texture gives
		/// null, and GetTextureName then falls back to the object name. frameColsCount is the
		/// number of frames per row of the texture.
		/// </summary>
		private GameObject CreateGridSpritePrefab<T>(string name, string textureName, int frameColsCount) where T : GridSprite
		{
			GameObject go = CreatePrefab(name);
			AddRenderer(go, CreateMaterial(name, LoadTexture(textureName)));
			T sprite = go.AddComponent<T>();
			sprite.frameColsCount = frameColsCount;
			return go;
		}

		/// <summary>
		/// orthoViewFont decides how GetEntries places the text. True reads its position in screen
		/// units through AddEntry; false projects its world position through the main camera.
		/// </summary>
		private GameObject CreateFontPrefab<T>(string name, bool orthoViewFont) where T : ScreenFontBaseClass
		{
			GameObject go = CreatePrefab(name);
			AddFont<T>(go).orthoViewFont = orthoViewFont;
			return go;
		}

		/// <summary>
		/// The renderer draws with the first colour material, and the font keeps all eight in
		/// colorMaterial.
		/// </summary>
		private static T AddFont<T>(GameObject go) where T : ScreenFontBaseClass
		{
			Material[] colors = CreateColorMaterials();
			AddRenderer(go, colors[0]);
			T font = go.AddComponent<T>();
			font.colorMaterial = colors;
			return font;
		}

		/// <summary>
		/// Every landscape gets its own material, but all of them load the same "tileset" texture,
		/// cut into 7 columns by 8 rows.
		/// </summary>
		private GameObject CreateTileGridPrefab(string name)
		{
			GameObject go = CreatePrefab(name);
			TileGrid tileGrid = go.AddComponent<TileGrid>();
			tileGrid.tilesetMaterial = CreateMaterial(name, LoadTexture("tileset"));
			tileGrid.tilesetColsCount = 7;
			tileGrid.tilesetRowsCount = 8;
			return go;
		}

		private static Texture LoadTexture(string name)
		{
			return (Texture)Resources.Load("textures/" + name, typeof(Texture2D));
		}

		/// <summary>
		/// PrintBattlefield prints object sprites by their object name with "(Clone)" removed, so
		/// these prefab names reach the map listing. It also looks for sprites whose name starts
		/// with "walk range" to draw the '+' marks, so renaming that prefab stops the marks.
		/// </summary>
		private void CreatePrefabFactory()
		{
			PrefabFactory factory = NewObject("PrefabFactory").AddComponent<PrefabFactory>();
			factory.gameCharacter = CreateGridSpritePrefab<GridSpriteChar>("character", "ch_peasant", 4);
			factory.hiddenSprite = CreateGridSpritePrefab<GridSprite>("hidden", "ef_stealth", 4);
			factory.gameCharacterMaterial = CreateMaterial("character", null);
			factory.flags = CreateGridSpritePrefab<Flag>("flag", "flags", 4);
			factory.eliteMark = CreateGridSpritePrefab<GridSprite>("elite", "elite", 2);
			factory.cursor = CreateGridSpritePrefab<Cursor>("cursor", "cursor", 4);

			// Both of these materials have no texture, so GetTextureName reports the object name
			// for their clones.
			GameObject screenSprite = CreatePrefab("sprite");
			AddRenderer(screenSprite, CreateMaterial("sprite", null));
			screenSprite.AddComponent<ScreenSprite>();
			factory.screenSprite = screenSprite;
			GameObject button = CreatePrefab("button");
			AddRenderer(button, CreateMaterial("button", null));
			button.AddComponent<Button>();
			factory.button = button;

			factory.tileGrass = CreateTileGridPrefab("grass");
			factory.tileCave = CreateTileGridPrefab("cave");
			factory.tileTown = CreateTileGridPrefab("town");
			factory.tileDungeon = CreateTileGridPrefab("dungeon");
			factory.tileForest = CreateTileGridPrefab("forest");
			factory.tileNull = CreateTileGridPrefab("null landscape");

			factory.objBarracks = CreateGridSpritePrefab<GridSprite>("barracks", "objects", 4);
			factory.objPalisades = CreateGridSpritePrefab<GridSprite>("palisade", "objects", 4);
			factory.objTreasure = CreateGridSpritePrefab<GridSprite>("treasure", "objects", 4);
			factory.objMarker = CreateGridSpritePrefab<GridSprite>("marker", "objects", 4);
			factory.objMarkerEnemy = CreateGridSpritePrefab<GridSprite>("enemy marker", "objects", 4);
			factory.objDecisionPoint = CreateGridSpritePrefab<GridSprite>("decision point", "objects", 4);
			factory.objLoadGame = CreateGridSpritePrefab<GridSprite>("load game", "load", 2);
			factory.objSaveGame = CreateGridSpritePrefab<GridSprite>("save game", "save", 2);
			factory.objOptions = CreateGridSpritePrefab<GridSprite>("options", "objects", 4);

			factory.fontHP = CreateFontPrefab<FontHP>("hp", false);
			factory.fontHPLoss = CreateFontPrefab<FontHP>("hp loss", false);
			factory.screenFontBasic = CreateFontPrefab<FontBasic>("text", true);

			factory.atAffectedAttackOrSpmRange = CreateGridSpritePrefab<GridSprite>("affected range", "ra4", 2);
			factory.atAtkSpmRange = CreateGridSpritePrefab<GridSprite>("attack range", "ra2", 2);
			factory.atWalkRange = CreateGridSpritePrefab<GridSprite>("walk range", "ra3", 2);
			factory.atSelectedCursor = CreateGridSpritePrefab<GridSprite>("selected tile", "ra5", 2);
			factory.transparentTile = CreateGridSpritePrefab<GridSprite>("transparent tile", "ra5", 2);

			factory.effectFrameSequence = CreateGridSpritePrefab<EffectFrameSequence>("effect", "ef1", 4);
			factory.effectFrameSequence8 = CreateGridSpritePrefab<EffectFrameSequence>("effect 8", "ef4", 8);
			factory.effectScrollingImage = CreateGridSpritePrefab<EffectScrollingImage>("scrolling image", "ef1", 4);
			factory.effectScrollingText = CreateFontPrefab<EffectScrollingText>("scrolling text", false);
			factory.effectHPLoss = CreateGridSpritePrefab<EffectHPLoss>("hp loss effect", "ef9", 4);
			factory.effectMissile = CreateGridSpritePrefab<EffectMissile>("missile", "ef_arrow", 3);
		}

		/// <summary>
		/// Three audio sources are placed on one object, and only the dialog music source gets a
		/// clip. Reflection then gives each public AudioClip field of ManagerSound an empty clip
		/// named after the field. The AudioSource fields are not of that type, so they keep the
		/// sources set above.
		/// </summary>
		private void CreateManagerSound()
		{
			GameObject go = NewObject("ManagerSound");
			ManagerSound sound = go.AddComponent<ManagerSound>();
			sound.audioMusicDialog = go.AddComponent<AudioSource>();
			sound.audioMusicDialog.clip = new AudioClip();
			sound.audioMusicBattle = go.AddComponent<AudioSource>();
			sound.audioSound = go.AddComponent<AudioSource>();
			foreach (FieldInfo field in typeof(ManagerSound).GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				if (field.FieldType == typeof(AudioClip)) {
					AudioClip clip = new AudioClip();
					clip.name = field.Name;
					field.SetValue(sound, clip);
				}
			}
		}

		// destroys every object of the scene, so that a new one can be built in the same process
		public void Dispose()
		{
			Unload(sceneObjects);
		}

		// as when Unity loads a scene: whatever the engine still holds goes first
		private static void Unload(List<GameObject> objects)
		{
			// Every object the engine still holds is appended to the given list, on top of what
			// the list already contains.
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>()) {
				objects.Add(t.gameObject);
			}
			foreach (GameObject go in objects) {
				// Each object is deactivated before Destroy, because Destroy only takes effect at
				// the end of a frame. The frame run afterwards lets the destruction complete
				// before this method returns.
				go.SetActive(false);
				UnityEngine.Object.Destroy(go);
			}
			PlayerLoop.RunFrame();
		}

		// ------------------------------------------------------------------ frames and input

		public void Frame()
		{
			PlayerLoop.RunFrame();
			Thread.Sleep(FRAME_MILLISECONDS);
		}

		/// <summary>
		/// The do-while always runs at least one frame, even for zero seconds.
		/// </summary>
		private void RunFrames(float seconds)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			do {
				Frame();
			} while (DateTime.UtcNow < end);
		}

		/// <summary>
		/// The position is set before the button goes down, so the first pressed frame already sees
		/// the point. After release, one frame sees the button up and a second frame follows before
		/// the command prints the screen.
		/// </summary>
		public void Press(float x, float y, float holdSeconds)
		{
			Input.mousePosition = new Vector3(x, y, 0f);
			Input.SetMouseButton(0, true);
			RunFrames(holdSeconds);
			Input.SetMouseButton(0, false);
			Frame();
			Frame();
		}

		public void Tap(float x, float y)
		{
			Press(x, y, TAP_SECONDS);
		}

		public void LongTap(float x, float y)
		{
			Press(x, y, LONG_TAP_SECONDS);
		}

		/// <summary>
		/// The pointer moves in ten equal steps, and the last step lands exactly on the end point.
		/// For example, drag 100 200 300 600 puts step 5 at (100 + 200*5/10, 200 + 400*5/10) =
		/// (200, 400).
		/// </summary>
		public void Drag(float x1, float y1, float x2, float y2)
		{
			Input.mousePosition = new Vector3(x1, y1, 0f);
			Input.SetMouseButton(0, true);
			Frame();
			for (int i = 1; i <= DRAG_STEPS; i++) {
				Input.mousePosition = new Vector3(x1 + (x2 - x1) * i / DRAG_STEPS, y1 + (y2 - y1) * i / DRAG_STEPS, 0f);
				Frame();
			}
			Input.SetMouseButton(0, false);
			Frame();
			Frame();
		}

		/// <summary>
		/// The axis holds the delta for one frame only and is then reset to zero, so one wheel
		/// command scrolls once.
		/// </summary>
		public void Wheel(float delta)
		{
			Input.SetAxis("Mouse ScrollWheel", delta);
			Frame();
			Input.SetAxis("Mouse ScrollWheel", 0f);
			Frame();
		}

		/// <summary>
		/// Escape is held down for one frame and released on the next.
		/// </summary>
		public void Back()
		{
			Input.SetKey(KeyCode.Escape, true);
			Frame();
			Input.SetKey(KeyCode.Escape, false);
			Frame();
		}

		// the screen point of a battlefield tile's centre, scrolling the battlefield camera to the tile if it is not in view
		public Vector3 GetTileScreenPoint(int col, int row)
		{
			SystemRegistry reg = GetRegistry();
			Vector3 point = ProjectTile(reg.tileGrid, col, row);
			if (!IsOnBattlefield(point)) {
				// After the camera is re-centred the tile is projected again. If it still is not
				// in view, that point is returned as is, and a tap goes to it anyway.
				reg.camera.SetGridPositionCentred(col, row);
				point = ProjectTile(reg.tileGrid, col, row);
			}
			return point;
		}

		/// <summary>
		/// The centre is the tile's world corner plus half a tile. The z of the projected point is
		/// its distance in front of the camera, which IsOnBattlefield tests.
		/// </summary>
		private Vector3 ProjectTile(TileGrid grid, int col, int row)
		{
			Vector3 centre = new Vector3(grid.GetWorldX(col) + grid.GetTileWidthInWorldSpace() / 2f, grid.GetWorldY(row) + grid.GetTileHeightInWorldSpace() / 2f, 0f);
			return mainCamera.WorldToScreenPoint(centre);
		}

		/// <summary>
		/// For the main camera the pixel rect is x 0 to 640 and y 288 to 960. The bounds are
		/// half-open, so a point at y = 960 is out. A z of 0 or less means the point lies behind
		/// the camera.
		/// </summary>
		private bool IsOnBattlefield(Vector3 point)
		{
			Rect r = mainCamera.pixelRect;
			return point.z > 0f && point.x >= r.x && point.x < r.x + r.width && point.y >= r.y && point.y < r.y + r.height;
		}

		public void TapTile(int col, int row)
		{
			Vector3 p = GetTileScreenPoint(col, row);
			Tap(p.x, p.y);
		}

		public void LongTapTile(int col, int row)
		{
			Vector3 p = GetTileScreenPoint(col, row);
			LongTap(p.x, p.y);
		}

		/// <summary>
		/// A missing registry or game counts as idle. A pending message or busy characters or
		/// effects always mean not idle. Only after those checks can a blocked main update, a busy
		/// quick info panel or a game that is not busy make the scene idle.
		/// </summary>
		public bool IsIdle()
		{
			SystemRegistry reg = GetRegistry();
			if (reg == null || reg.game == null) {
				return true;
			}
			if (reg.game.messageDisplayer.IsMessagePending() || reg.charList.IsBusy() || reg.effects.IsBusy()) {
				return false;
			}
			// a panel or a running conversation waits for the player
			return reg.game.flagMainUpdateBlocked || reg.game.panelQuickInfo.IsBusy() || !reg.game.isBusy;
		}

		// runs frames until nothing is busy and the printed screen has not changed for a while; returns each banner
		// and floating text that showed meanwhile
		public string Wait()
		{
			// Passing entries, which are message-layer items and effect texts, are listed when
			// they appear. An entry that stays on screen across frames is listed once. If it
			// disappears and comes back, it is listed again.
			DateTime end = DateTime.UtcNow.AddSeconds(WAIT_MAX_SECONDS);
			string last = null;
			DateTime stableSince = DateTime.UtcNow;
			StringBuilder shown = new StringBuilder();
			HashSet<string> showing = new HashSet<string>();
			while (DateTime.UtcNow < end) {
				Frame();
				List<Entry> entries = GetEntries();
				HashSet<string> now = new HashSet<string>();
				foreach (Entry e in entries) {
					// The key is the entry's text without its rectangle. The same text twice in
					// one frame is listed once, and a text that only moves is not listed again.
					if (e.passing && now.Add(e.what) && !showing.Contains(e.what)) {
						shown.Append("  ").Append(e.line).Append('\n');
					}
				}
				showing = now;
				string screen = Print(entries);
				// The string comparison checks contents. Any change to the screen, or any busy
				// frame, restarts the 0.6 s stability timer.
				if (screen != last || !IsIdle()) {
					last = screen;
					stableSince = DateTime.UtcNow;
				}
				else if ((DateTime.UtcNow - stableSince).TotalSeconds >= IDLE_SECONDS) {
					break;
				}
			}
			return shown.Length > 0 ? "== shown while waiting\n" + shown : string.Empty;
		}

		// runs one command line; returns the printed screen, or null for quit
		public string Execute(string line)
		{
			// Runs of spaces and tabs split the line, so "tap  10 20" works. An empty line prints
			// the screen without running any frame.
			string[] a = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			string shown = string.Empty;
			if (a.Length == 0) {
				return PrintScreen();
			}
			try {
				switch (a[0]) {
				case "tap": Tap(Number(a[1]), Number(a[2])); break;
				case "longtap": LongTap(Number(a[1]), Number(a[2])); break;
				case "drag": Drag(Number(a[1]), Number(a[2]), Number(a[3]), Number(a[4])); break;
				// Tile numbers are parsed as floats and cut toward zero, so "tile 3.7 2" taps
				// column 3.
				case "tile": TapTile((int)Number(a[1]), (int)Number(a[2])); break;
				case "longtile": LongTapTile((int)Number(a[1]), (int)Number(a[2])); break;
				case "wheel": Wheel(Number(a[1])); break;
				case "back": Back(); break;
				case "wait": shown = Wait(); break;
				case "screen": break;
				case "quit": return null;
				default: return "unknown command: " + line + "\n";
				}
			}
			catch (IndexOutOfRangeException) {
				return "missing argument: " + line + "\n";
			}
			catch (FormatException) {
				return "bad number: " + line + "\n";
			}
			return shown + PrintScreen();
		}

		/// <summary>
		/// Invariant culture makes '.' the decimal point whatever the system locale.
		/// </summary>
		private static float Number(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		// ------------------------------------------------------------------ the screen

		public SystemRegistry GetRegistry()
		{
			return (SystemRegistry)typeof(GameController).GetField("mReg", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller);
		}

		/// <summary>
		/// These names are both the section headings and the first sort key. Sorted ordinally they
		/// come out as battlefield texts, layer N, message, screen, scroll list.
		/// </summary>
		private string GetCameraName(int layer)
		{
			switch (layer) {
			case LAYER_MAIN: return "battlefield texts";
			case LAYER_ORTHO: return "screen";
			case LAYER_MESSAGE: return "message";
			case LAYER_SCROLL_LIST: return "scroll list";
			default: return "layer " + layer;
			}
		}

		/// <summary>
		/// top and left are in screen units, 0 to 1 with y from the top, after any clipping, and
		/// serve as the sort keys. what identifies the item in Wait, and line adds its rectangle.
		/// </summary>
		private class Entry
		{
			public string camera;
			public float top;
			public float left;
			public string what;
			public string line;
			public bool passing;
		}

		// a rectangle given in the game's screen units (0..1, y from the top) as Unity pixels (y from the bottom)
		private static string Rectangle(float x, float y, float w, float h)
		{
			// For example, (0.25, 0.1, 0.5, 0.2) gives px 160, pw 320, ph 192 and py round(0.7 *
			// 960) = 672, printed as "[160,672 320x192] @320,768". The centre uses integer halves.
			int px = (int)Math.Round(x * SCREEN_WIDTH);
			int pw = (int)Math.Round(w * SCREEN_WIDTH);
			int ph = (int)Math.Round(h * SCREEN_HEIGHT);
			int py = (int)Math.Round((1f - y - h) * SCREEN_HEIGHT);
			return "[" + px + "," + py + " " + pw + "x" + ph + "] @" + (px + pw / 2) + "," + (py + ph / 2);
		}

		// a rectangle in the game's screen units of the Scroll List Camera as that camera shows it on the screen,
		// cut to the camera's viewport; false if nothing of it is in the viewport
		private bool ToScrollListScreen(ref float x, ref float y, ref float w, ref float h)
		{
			// Screen units are mapped onto the camera's world: x from 0 to 1 becomes -halfW to
			// halfW, and y from 0 to 1 becomes halfH to -halfH. With size 480, halfW is 640 / 960
			// * 480 = 320. The projected corners are clipped to the viewport, 115.2 to 844.8
			// pixels high, and then turned back into full-screen units.
			Camera camera = scrollListCamera.GetComponent<Camera>();
			float halfH = camera.orthographicSize;
			float halfW = (float)SCREEN_WIDTH / SCREEN_HEIGHT * halfH;
			Vector3 topLeft = camera.WorldToScreenPoint(new Vector3(-halfW + x * 2f * halfW, halfH - y * 2f * halfH, 0f));
			Vector3 bottomRight = camera.WorldToScreenPoint(new Vector3(-halfW + (x + w) * 2f * halfW, halfH - (y + h) * 2f * halfH, 0f));
			Rect view = camera.pixelRect;
			float left = Math.Max(topLeft.x, view.x);
			float right = Math.Min(bottomRight.x, view.x + view.width);
			float top = Math.Min(topLeft.y, view.y + view.height);
			float bottom = Math.Max(bottomRight.y, view.y);
			if (left >= right || bottom >= top) {
				return false;
			}
			x = left / SCREEN_WIDTH;
			y = 1f - top / SCREEN_HEIGHT;
			w = (right - left) / SCREEN_WIDTH;
			h = (top - bottom) / SCREEN_HEIGHT;
			return true;
		}

		/// <summary>
		/// Any overlap with the unit square counts, and nothing is clipped. For example, x = -0.1
		/// with w = 0.2 is on screen.
		/// </summary>
		private static bool IsOnScreen(float x, float y, float w, float h)
		{
			return x < 1f && x + w > 0f && y < 1f && y + h > 0f;
		}

		private void AddEntry(List<Entry> entries, int layer, float x, float y, float w, float h, string what, bool passing = false)
		{
			// Scroll list items are clipped and converted to the screen before they are tested;
			// all other layers only need to overlap the screen.
			if (layer == LAYER_SCROLL_LIST ? !ToScrollListScreen(ref x, ref y, ref w, ref h) : !IsOnScreen(x, y, w, h)) {
				return;
			}
			Entry e = new Entry();
			e.camera = GetCameraName(layer);
			e.top = y;
			e.left = x;
			e.what = what;
			e.line = what + " " + Rectangle(x, y, w, h);
			// Everything on the message layer passes, whatever the caller says.
			e.passing = passing || layer == LAYER_MESSAGE;
			entries.Add(e);
		}

		private static string GetTextureName(Component c)
		{
			MeshRenderer renderer = c.GetComponent<MeshRenderer>();
			if (renderer != null && renderer.sharedMaterial != null && renderer.sharedMaterial.mainTexture != null) {
				return renderer.sharedMaterial.mainTexture.name;
			}
			// Used when there is no renderer, no material or no texture.
			return c.name;
		}

		private static bool IsVisible(Component c)
		{
			MeshRenderer renderer = c.GetComponent<MeshRenderer>();
			// An object without a renderer counts as visible.
			return renderer == null || renderer.enabled;
		}

		// a text placed in the battlefield's world, where the main camera shows it; the texts of effects pass
		private void AddWorldText(List<Entry> entries, ScreenFontBaseClass font, string what, bool passing)
		{
			Vector3 position = font.transform.position;
			// a is the text's lower-left corner and b its upper-right one. Only a is tested
			// against the battlefield view, so a text that starts in view is listed even if it
			// runs past the edge.
			Vector3 a = mainCamera.WorldToScreenPoint(position);
			Vector3 b = mainCamera.WorldToScreenPoint(position + new Vector3(font.GetTextWidthInWorldSpace(), font.GetTextHeightInWorldSpace(), 0f));
			if (IsOnBattlefield(a)) {
				AddEntry(entries, LAYER_MAIN, a.x / SCREEN_WIDTH, 1f - b.y / SCREEN_HEIGHT, (b.x - a.x) / SCREEN_WIDTH, (b.y - a.y) / SCREEN_HEIGHT, what, passing);
			}
		}

		// a sprite of several frames with the one it shows; MessageDisplayer's banner shows victory, defeat and the player's turn
		private static string GetFrameName(ScreenSprite sprite, string textureName)
		{
			// A sprite of one frame, cols * rows <= 1, gets no suffix.
			if ((int)SPRITE_COLS.GetValue(sprite) * (int)SPRITE_ROWS.GetValue(sprite) <= 1) {
				return string.Empty;
			}
			return textureName == "msg_victory_defeat" ? " " + BANNERS[sprite.GetFrame()] : " frame " + sprite.GetFrame();
		}

		/// <summary>
		/// Prints the current state without running a frame.
		/// </summary>
		public string PrintScreen()
		{
			return Print(GetEntries());
		}

		/// <summary>
		/// Blank or hidden fonts are skipped. So are fonts whose parent is a Button, since the
		/// button's own entry carries its text. A button with text prints as that text; otherwise
		/// it prints as "button" or "sprite" followed by the texture name, and plain sprites add
		/// their frame. The list is sorted by camera, then top, then left.
		/// </summary>
		private List<Entry> GetEntries()
		{
			List<Entry> entries = new List<Entry>();
			foreach (ScreenFontBaseClass font in UnityEngine.Object.FindObjectsOfType<ScreenFontBaseClass>()) {
				if (!IsVisible(font) || string.IsNullOrEmpty(font.text) || font.text.Trim().Length == 0) {
					continue;
				}
				Transform parent = font.transform.parent;
				if (parent != null && parent.GetComponent<Button>() != null) {
					continue;
				}
				string what = "text \"" + font.text + "\"";
				if (!font.orthoViewFont) {
					AddWorldText(entries, font, what, font is Effect || (parent != null && parent.GetComponent<Effect>() != null));
					continue;
				}
				AddEntry(entries, font.gameObject.layer, font.GetX(), font.GetY(), font.GetWidthInScreenSpace(), font.GetHeightInScreenSpace(), what);
			}
			foreach (ScreenSprite sprite in UnityEngine.Object.FindObjectsOfType<ScreenSprite>()) {
				if (!IsVisible(sprite)) {
					continue;
				}
				Button button = sprite as Button;
				string texture = GetTextureName(sprite);
				string what = button != null && button.GetText().Trim().Length > 0 ? "button \"" + button.GetText() + "\"" : (button != null ? "button " : "sprite ") + texture;
				if (button == null) {
					what += GetFrameName(sprite, texture);
				}
				AddEntry(entries, sprite.gameObject.layer, sprite.GetX(), sprite.GetY(), sprite.GetWidthInScreenSpace(), sprite.GetHeightInScreenSpace(), what);
			}
			entries.Sort(delegate(Entry a, Entry b) {
				int c = string.CompareOrdinal(a.camera, b.camera);
				if (c == 0) c = a.top.CompareTo(b.top);
				if (c == 0) c = a.left.CompareTo(b.left);
				return c;
			});
			return entries;
		}

		/// <summary>
		/// A heading is written each time the camera changes, which groups the entries only because
		/// GetEntries sorted them by camera first.
		/// </summary>
		private string Print(List<Entry> entries)
		{
			StringBuilder sb = new StringBuilder();
			string camera = null;
			foreach (Entry e in entries) {
				if (e.camera != camera) {
					camera = e.camera;
					sb.Append("== ").Append(camera).Append('\n');
				}
				sb.Append("  ").Append(e.line).Append('\n');
			}
			PrintBattlefield(sb);
			return sb.ToString();
		}

		/// <summary>
		/// Nothing is printed without a registry, without an active battlefield, or for a grid of
		/// one column or fewer. Columns and rows are numbered from 1. Scanning every tile finds the
		/// range in view; maxCol staying 0 means no tile is in view, and that part of the header is
		/// left out.
		/// </summary>
		private void PrintBattlefield(StringBuilder sb)
		{
			SystemRegistry reg = GetRegistry();
			if (reg == null || reg.battlefield == null || !reg.battlefield.activeInHierarchy || reg.tileGrid == null || reg.tileGrid.GetColsCount() <= 1) {
				return;
			}
			TileGrid grid = reg.tileGrid;
			int cols = grid.GetColsCount();
			int rows = grid.GetRowsCount();
			sb.Append("== battlefield ").Append(cols).Append('x').Append(rows);
			int minCol = int.MaxValue, maxCol = 0, minRow = int.MaxValue, maxRow = 0;
			for (int c = 1; c <= cols; c++) {
				for (int r = 1; r <= rows; r++) {
					if (IsOnBattlefield(ProjectTile(grid, c, r))) {
						minCol = Math.Min(minCol, c); maxCol = Math.Max(maxCol, c);
						minRow = Math.Min(minRow, r); maxRow = Math.Max(maxRow, r);
					}
				}
			}
			if (maxCol > 0) {
				sb.Append(", in view cols ").Append(minCol).Append('-').Append(maxCol).Append(" rows ").Append(minRow).Append('-').Append(maxRow);
			}
			sb.Append(", turn ").Append(reg.sm.GetTurnNo()).Append(reg.game.IsUserTurn() ? ", player's turn" : ", opponents' turn");
			if (reg.cursor != null && reg.cursor.gameObject.activeInHierarchy) {
				sb.Append(", cursor (").Append(reg.cursor.GetX()).Append(',').Append(reg.cursor.GetY()).Append(')');
			}
			sb.Append('\n');

			// The array is one larger in each dimension, so indices can start at 1; row and column
			// 0 stay unused.
			char[,] map = new char[rows + 1, cols + 1];
			for (int c = 1; c <= cols; c++) {
				for (int r = 1; r <= rows; r++) {
					map[r, c] = grid.IsWalkable(c, r) ? '.' : '#';
				}
			}
			// Any walk-range sprite causes the whole rangeTilesMov set to be marked. Further such
			// sprites mark the same tiles again and change nothing.
			foreach (GridSprite range in UnityEngine.Object.FindObjectsOfType<GridSprite>()) {
				if (range.name.StartsWith("walk range") && reg.rangeTilesMov != null) {
					foreach (Coord coord in reg.rangeTilesMov) {
						Mark(map, coord.GetX(), coord.GetY(), '+');
					}
				}
			}
			foreach (GridSprite sprite in UnityEngine.Object.FindObjectsOfType<GridSprite>()) {
				// Only direct children of the battlefield are listed. Characters and the cursor
				// are left out here because they are printed separately.
				if (sprite is GridSpriteChar || sprite is Cursor || !IsVisible(sprite) || sprite.transform.parent != reg.battlefield.transform) {
					continue;
				}
				string name = sprite.name.Replace("(Clone)", "");
				if (reg.objList.IsBarracks(sprite.GetX(), sprite.GetY())) {
					name = (reg.objList.IsAllyBarracks(sprite.GetX(), sprite.GetY()) ? "ally " : reg.objList.IsEnemyBarracks(sprite.GetX(), sprite.GetY()) ? "enemy " : "neutral ") + name;
				}
				sb.Append("  object ").Append(name).Append(" (").Append(sprite.GetX()).Append(',').Append(sprite.GetY()).Append(")\n");
				Mark(map, sprite.GetX(), sprite.GetY(), 'o');
			}
			// Characters are marked last, so they overwrite object, range and terrain marks.
			// Hidden characters are skipped unless they are allies.
			foreach (Char chr in reg.charList) {
				if (chr.IsHidden() && !chr.IsAlly()) {
					continue;
				}
				string side = chr.IsAlly() ? "ally" : chr.IsEnemy() ? "enemy" : "neutral";
				sb.Append("  ").Append(side).Append(' ').Append(chr.GetFirstName()).Append(" the ").Append(chr.GetClassName())
					.Append(" (").Append(chr.GetX()).Append(',').Append(chr.GetY()).Append(") HP ").Append(chr.GetHP()).Append('/').Append(chr.GetHPMax());
				if (chr.IsAlly() && chr.HasFinishedTurn()) {
					sb.Append(" done");
				}
				sb.Append('\n');
				Mark(map, chr.GetX(), chr.GetY(), chr.IsAlly() ? 'A' : chr.IsEnemy() ? 'E' : 'N');
			}
			sb.Append("  map (A ally, E enemy, N neutral, o object, + walk range, # blocked)\n");
			for (int r = 1; r <= rows; r++) {
				sb.Append("  ").Append(r.ToString().PadLeft(3)).Append(' ');
				for (int c = 1; c <= cols; c++) {
					sb.Append(map[r, c]);
				}
				sb.Append('\n');
			}
		}

		/// <summary>
		/// Positions outside 1 to cols or 1 to rows, such as column 0 or column cols + 1, are
		/// ignored.
		/// </summary>
		private static void Mark(char[,] map, int col, int row, char mark)
		{
			if (col >= 1 && col < map.GetLength(1) && row >= 1 && row < map.GetLength(0)) {
				map[row, col] = mark;
			}
		}
	}
}

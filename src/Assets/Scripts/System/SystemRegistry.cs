/*
 * Holds shared references to the game's configuration, services, managers, lists, engines and
 * coordinate lists in public fields, so one instance can be handed around as a single dependency.
 * It has no logic of its own: Scenario, for example, reads cfg, charList, the pools, factory,
 * objList and items from it, and writes tileGrid and cursor back when a landscape loads.
 */
using UnityEngine;

public class SystemRegistry 
{
	//From iOS
	public float scaleX = 1;
    /// <summary>
    /// Both scale factors start at 1 until something sets them.
    /// </summary>
    public float scaleY = 1;

	public float screenWidthGame;
	public float screenHeightGame;
	
	public bool isHighscore;
	
	
	//Initial Setups
	public GameConfiguration cfg;
	
	//Main Service
    public GameService game;

	//CORE Components
	public PrefabFactory factory;
	public GameObject battlefield;
	public GameObject hud;
	
	//Ingame Components
	public TileGrid tileGrid;
	public TileGridCamera camera;
	public Camera cameraMessage;
	public Cursor cursor;
	
	//Resource Manager
	public ManagerSound mgrSound;
	
	//Persistency sense
	public ManagerPersistency pm;
	public ManagerItems items;
	public CharPool allyPool;
	public CharPool enemyPool;
	
	//Campaign Manager
	public Campaigns cmps;
	public ManagerScenario sm;
	
	//FlexLists
	public CharList charList;
	public ObjList objList;
	public BuffList buffList;
	public CommandQueue cmdQueue;
	public EffectList effects;
	
	//iOS
	public IMyCloud myCloud;
	public IIAP iap;
	public CameraFade fader;
    
	//Music
	public int fileSource;
	
	//Engines
	public EngineCharacter ce;
	public EngineAI ee;
	public ManagerActionTiles mat;
	public ManagerAction action;
	
	//Coordlist
	public CoordList rangeTilesMov;
	public CoordList rangeTilesSPMAttack;
	public CoordList affectedAreaTiles;
}

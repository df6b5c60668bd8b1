/*
 * Loads a mission from the binary resource "scenarios/" plus the lowercased campaign id and the
 * scenario number, and builds its map, objects, characters and event list. CreateScenario reads
 * the sections in a fixed order (header, events, landscape, objects, characters), while
 * LoadScenarioInfo reads only the header and events. Every event passes through RegisterEvent,
 * which also derives the victory, defeat and reward lines that the two Display methods hand to the
 * mission panel. Object and character records are always read, but they are only added when
 * flagNewScen is set, so the stream stays aligned either way.
 */
using System;
using System.IO;
using UnityEngine;

////////////////////////////////////////////////////
/// <summary>
/// Class Scenario
/// A scenario is a mission, part of a campaign, where
/// the players must win a battle against his enemies.
/// </summary>
///////////////////////////////////////////////////
public class Scenario{

	public SystemRegistry mReg;
	public GameConfiguration res;

	public string campaignId;
	public int scenId;
	public string scenTitle;  //identifier for internationalization
	public string scenDescription; //identifier for internationalization
	
	public CharList charList;
	public CharPool allyPool;
	public CharPool enemyPool;
	
	/// <summary>
	/// When false, LoadObjects and LoadCharacters still consume their records but add nothing.
	/// </summary>
	public bool flagNewScen;
	public byte[] spawnClassIds;
	public int spawnLvl;
	
	public TileGrid tileGrid;
	public FlexList registeredEvents;
	public FlexList victoryDescriptions;
	public FlexList defeatDescriptions;
	public FlexList rewards;
	
	public string[,] hints;
	
	// degeneration of spawn probability by character death (0 to 100)
	public int spawnProbabilityDegenerationAfterDeath;
	
	////////////////////////////////////////////////////
    //Method Constructor
    ///////////////////////////////////////////////////
	public Scenario(SystemRegistry reg, string campaignId, int scenId, bool flagNewScen){
		this.mReg = reg;
		this.res = reg.cfg;
		this.campaignId = campaignId;
		this.scenId = scenId;
		this.flagNewScen = flagNewScen;
		
		// The character list and both pools come from the registry rather than being created here;
		// only the four event and description lists are new for each scenario.
		this.charList = reg.charList;
		allyPool = reg.allyPool;
		enemyPool = reg.enemyPool;
		this.registeredEvents = new FlexList();
		this.victoryDescriptions = new FlexList();
		this.defeatDescriptions = new FlexList();
		this.rewards = new FlexList();
	}
	
	public string GetScenarioTitle(){
		return scenTitle;
	}
	
	public string GetScenarioDescription(){
		return scenDescription;
	}
	
	public TileGrid GetLandscape(){
		return this.tileGrid;
	}

	public byte[] GetSpawnClassIds(){
		return this.spawnClassIds;
	}
	
	public int GetSpawnLvl(){
		return this.spawnLvl;
	}

	////////////////////////////////////////////////////
	//Method CreateScenario()
	//Creates a new Scenario.
	////////////////////////////////////////////////////
    public void CreateScenario() {
		// Holds the name of the section being read, so the catch block can say where loading
		// failed.
		string action = string.Empty;
		
		try {
			// Builds the resource name; for example, campaign "Main" with scenario 2 gives
			// "main2".
			string scenFile = campaignId.ToLower()  + scenId ;
			// Resources.Load returns null for a missing asset, and reading bytes from it then
			// throws, which the catch below turns into the "Problem to" message.
			TextAsset scenAsset = Resources.Load("scenarios/" + scenFile ) as TextAsset;
			Stream memS = new MemoryStream(scenAsset.bytes);
			using (BinaryReader br = new BinaryReader(memS)) {
				br.BaseStream.Seek(0, SeekOrigin.Begin);

				action = "load title and description";
				// The file has no offsets, so the sections must be read in exactly this order.
				LoadHeader(br);
				
				action = "load events";
				LoadEvents(br);
				
				action = "load landscape";
				LoadLandscape(br);
				
				action = "load objects";
				LoadObjects(br);

				action = "load characters";
				LoadCharacters(br);
				
				br.Close();
				Resources.UnloadAsset(scenAsset);
			}
		} catch { 
			throw new Exception(" Problem to " + action + " for " + campaignId + scenId + ".dat");
		}
    }
	
	/// <summary>
	/// Reads only the header and events, enough for the mission description. Any failure is
	/// swallowed and leaves the fields as they were. The header read still sets both pools' member
	/// limits, and each event is registered.
	/// </summary>
	public void LoadScenarioInfo(){
		try {
			string scenFile = campaignId.ToLower()  + scenId ;
			TextAsset scenAsset = Resources.Load("scenarios/" + scenFile ) as TextAsset;
			Stream memS = new MemoryStream(scenAsset.bytes);
			using (BinaryReader br = new BinaryReader(memS)) {
				br.BaseStream.Seek(0, SeekOrigin.Begin);

				LoadHeader(br);
				LoadEvents(br);
				
				br.Close();
				Resources.UnloadAsset(scenAsset);
			}
		} catch { }
	}
	
	/// <summary>
	/// Reads the header in this order: title and description keys, then the ally limit, the enemy
	/// limit, a count-prefixed list of class id bytes, the spawn level and the degeneration value.
	/// </summary>
	private void LoadHeader(BinaryReader br){
		scenTitle = Platform.ReadString(br,Platform.JAVA);
		scenDescription = Platform.ReadString(br,Platform.JAVA); 
		allyPool.SetMaxActiveFactionMembers( Platform.ReadInt(br,Platform.JAVA));
		// Difficulty raises the enemy limit; a stored 4 with difficulty 1 gives 5.
		enemyPool.SetMaxActiveFactionMembers( Platform.ReadInt(br,Platform.JAVA) + GameOptions.difficulty );
		
		// A count of 0 gives an empty array, while a negative count makes the array allocation
		// throw.
		int recLen = Platform.ReadInt(br,Platform.JAVA); 
		spawnClassIds = new byte[recLen];
		
		for(int i=0; i<recLen; i++){
			spawnClassIds[i] = Platform.ReadByte(br,Platform.JAVA);
		}
		
		spawnLvl = Platform.ReadInt(br,Platform.JAVA);

		spawnProbabilityDegenerationAfterDeath = Platform.ReadInt(br,Platform.JAVA);
	}
	
	/// <summary>
	/// Reads the land type byte, the cursor x and y, the width and height, then one byte per tile.
	/// </summary>
	private void LoadLandscape(BinaryReader br){
	
		byte landType = Platform.ReadByte(br,Platform.JAVA);
		Coord cursorPos = new Coord( Platform.ReadInt(br,Platform.JAVA),
									 Platform.ReadInt(br,Platform.JAVA));
		
		int mapWidth = Platform.ReadInt(br,Platform.JAVA);
		int mapHeight = Platform.ReadInt(br,Platform.JAVA);
		
		
		byte[] content = new byte[mapWidth * mapHeight];
		// If the stream ends early, Read returns fewer bytes and the remaining tiles stay 0.
		br.Read(content, 0, content.Length);
			
		int[,] landscape = new int[mapWidth, mapHeight];
		int k = 0;
		// Tiles are stored column by column. With width 3 and height 2, content[0] is (0,0),
		// content[1] is (0,1) and content[2] is (1,0).
		for (int i = 0; i < mapWidth; i++)
		{
		  for (int j = 0; j < mapHeight; j++)
		  {
		    landscape[i, j] = content[k];
			k++;
		  }
		}
		
		// The grid is stored in the registry before the cursor is created and placed at the saved
		// position.
		tileGrid = mReg.factory.CreateTileGrid(mReg, landType, landscape);
		mReg.tileGrid = tileGrid;
		mReg.cursor = mReg.factory.CreateCursor(mReg);
		mReg.cursor.SetCursorNormal();
		mReg.cursor.SetXY(cursorPos.GetX(), cursorPos.GetY());
	}
	
	/// <summary>
	/// Reads objects, each stored as a type byte, a faction string and x and y.
	/// </summary>
	private void LoadObjects(BinaryReader br){
	
		bool flagFoundStands = false;
		int len =  Platform.ReadInt(br,Platform.JAVA);
		
		for (int pos=0;pos<len;pos++){
			byte objType = Platform.ReadByte(br,Platform.JAVA); 
			string faction = Platform.ReadString(br,Platform.JAVA);
			int x = Platform.ReadInt(br,Platform.JAVA); 
			int y = Platform.ReadInt(br,Platform.JAVA); 
				

			if (flagNewScen){
				mReg.objList.Add(objType, faction, x, y);
				
				if (objType == Obj.OBJ_TYPE_STANDS) {
					flagFoundStands = true;
				}
			}
		}
		
		// If stands were placed but there is no ally barracks, one enemy barracks, chosen through
		// Randomizer, switches faction. This gives the ally side a barracks whenever any enemy
		// barracks exists.
		if (flagFoundStands){
			CoordList coordList = mReg.objList.GetCoords(Obj.OBJ_TYPE_ALLY_BARRACKS);
			if (coordList.GetSize() == 0){
				coordList = mReg.objList.GetCoords(Obj.OBJ_TYPE_ENEMY_BARRACKS);
				if (coordList.GetSize() > 0){
					int pos = Randomizer.getInt(0, coordList.GetSize() - 1);
					mReg.objList.SwitchFaction(coordList.Get(pos).GetX(), coordList.Get(pos).GetY());
				}
			}
		}
	}
	
	private void LoadCharacters(BinaryReader br){
	
		// Each character record holds a class byte, level, first name, x, y, faction, pool flag,
		// AI role, key flag and elite level.
		int len =  Platform.ReadInt(br,Platform.JAVA);
		
		for (int pos=0;pos<len;pos++){
			
			byte classId = Platform.ReadByte(br,Platform.JAVA);
			int level = Platform.ReadInt(br,Platform.JAVA); 
			string firstname = Platform.ReadString(br,Platform.JAVA);
			int x = Platform.ReadInt(br,Platform.JAVA); 
			int y = Platform.ReadInt(br,Platform.JAVA);
			int faction = Platform.ReadInt(br,Platform.JAVA);
			bool poolFlag = Platform.ReadBoolean(br,Platform.JAVA); 
			int aiRole = Platform.ReadInt(br,Platform.JAVA); 
			bool keyCharFlag = Platform.ReadBoolean(br,Platform.JAVA);  
			int eliteLvl = Platform.ReadInt(br,Platform.JAVA); 
			
			if (!flagNewScen){
				continue;
			}
			
			AddChar(classId, level, firstname, x, y, faction, poolFlag, aiRole, keyCharFlag, eliteLvl, false);
		}
	}
	
	////////////////////////////////////////////////////
	//Method LoadEvents()
	//Reads scenario events and their related parameters and sets
	//them to the Events.
    ////////////////////////////////////////////////////
	private void LoadEvents(BinaryReader br){
		
		// Each event record holds the event type, action type, character name, number, x, y and a
		// conversation. Defaults are added only after every record is registered.
		int len =  Platform.ReadInt(br,Platform.JAVA);
				
		for (int pos=0;pos<len;pos++){
			int eventType = Platform.ReadInt(br,Platform.JAVA);
			int actionType = Platform.ReadInt(br,Platform.JAVA); 
			string charName = Platform.ReadString(br,Platform.JAVA);
			int number = Platform.ReadInt(br,Platform.JAVA);
			int x = Platform.ReadInt(br,Platform.JAVA);
			int y = Platform.ReadInt(br,Platform.JAVA);
			string [,] conversation = LoadConversation(br);
			GameEvent locEvent = new GameEvent(eventType, actionType, charName, number, new Coord(x,y), conversation);
			RegisterEvent(locEvent);
		}
		AddDefaultWinLossDescriptionsIfRequired();
	}
	
	/// <summary>
	/// Reads a count of two-string rows; a count of 0 returns null rather than an empty array.
	/// </summary>
	private string[,] LoadConversation(BinaryReader br){
		string[,] conversation = null;
		int len = Platform.ReadInt(br,Platform.JAVA);
		if (len != 0){
			conversation = new string[len,2];
			for (int i=0;i<len;i++){
				conversation[i,0] =  Platform.ReadString(br,Platform.JAVA);
				conversation[i,1] =  Platform.ReadString(br,Platform.JAVA);
			}
		}
		return conversation;
	}
	
	/// <summary>
	/// An ally whose name already exists in the ally pool is reused as it is, and the class, level
	/// and other stored values are ignored. If that record has no pool flag, an activation event at
	/// (x,y) is registered to bring the ally into play. Any other record creates a character, which
	/// goes into its faction's pool when pool-flagged and into the active list otherwise.
	/// </summary>
	private Char AddChar(byte classId, int level, string firstName, int x, int y, 
			int faction, bool poolFlag, int aiRole, bool keyCharFlag, int eliteLvl, bool flagSummoned){
		Char c = null;

		if (faction == Faction.ALLY){
			c = allyPool.GetCharByName(firstName);
		}
		if (c != null){
			if (!poolFlag){
				RegisterEvent(new GameEvent(GameEvent.EVT_NEW_SCENARIO, GameEvent.ACTION_ACTIVATE_ALLY, firstName, GameEvent.IGNORE_NUMBER, new Coord(x,y), null));
			}
			return c;
		}
		
		c = CharFactory.Create(mReg, false, classId, level, firstName, x, y, faction, keyCharFlag, eliteLvl, flagSummoned, true);
		c.SetAIRole(aiRole);
		if (poolFlag){
			if (faction == Faction.ALLY){
				allyPool.Add(c);
			} else {
				enemyPool.Add(c);
			}
		}
		else {
			charList.Add(c);
		}
		return c;
	}
	
	public void ClearRegisteredEvents(){
		registeredEvents.Clear();
	}
	
	////////////////////////////////////////////////////
	//Method RegisterEvent()
	//Registers the next event to the scenario.
	//Derivates from the event the winn loss descriptions
	//Derivates reward display info from the event
    ////////////////////////////////////////////////////
	public void RegisterEvent(GameEvent currEvent){
		// Events are kept in registration order, including the activation events that AddChar
		// adds.
		registeredEvents.Add(currEvent);
		
		DerivateWinLossDescription(currEvent);
		DerivateRewards(currEvent);
	}
	
	/// <summary>
	/// Turns win and loss events into readable goal lines. A won-on-turn-end event with number 5
	/// gives "Stay alive for 5 turn(s).", while number 1 gives "None" for both lists. A won-on-kill
	/// event that has both a name and a number adds two lines.
	/// </summary>
	private void DerivateWinLossDescription(GameEvent currEvent){
		switch(currEvent.GetActionType()){
			case GameEvent.ACTION_SCEN_WON :
				if (currEvent.GetEventType() == GameEvent.EVT_KILLED) {
					if (!currEvent.GetCharName().Equals(string.Empty)) {
						victoryDescriptions.Add("Defeat " + currEvent.GetCharName().Trim() + ".");
					}
					if (currEvent.GetNumber() != GameEvent.IGNORE_NUMBER) {
						victoryDescriptions.Add("Defeat all enemies.");
					}
				}
				if (currEvent.GetEventType() == GameEvent.EVT_TURN_ENDED) {
					if (currEvent.GetNumber() == 1){
						victoryDescriptions.Add("None");
						defeatDescriptions.Add("None");
					}
					else{
						victoryDescriptions.Add("Stay alive for " + currEvent.GetNumber() + " turn(s).");
					}
				}
				break;
			case GameEvent.ACTION_SCEN_WON_AFTER_POSITION_REACHED :
				if (currEvent.GetEventType() == GameEvent.EVT_TURN_STARTED){
					victoryDescriptions.Add(currEvent.GetCharName() + " must reach position (" + 
						currEvent.GetCoord().GetX() + "," + currEvent.GetCoord().GetY() + ").");
				}
				break;
			case GameEvent.ACTION_SCEN_LOSS_AFTER_POSITION_REACHED :
				if (currEvent.GetEventType() == GameEvent.EVT_TURN_ENDED){
					defeatDescriptions.Add(currEvent.GetCharName() + " reaches position (" + 
						currEvent.GetCoord().GetX() + "," + currEvent.GetCoord().GetY() + ").");
				}
				break;
			case GameEvent.ACTION_SCEN_LOSS_ALL_DEFEATED :
				if (currEvent.GetEventType() == GameEvent.EVT_KILLED 
						&& currEvent.GetNumber() != GameEvent.IGNORE_NUMBER) {
					defeatDescriptions.Add("Faction " + Faction.GetName(currEvent.GetNumber()) + " is defeated.");
				}
				break;
			case GameEvent.ACTION_SCEN_LOSS :
				if (currEvent.GetEventType() == GameEvent.EVT_KILLED) {
					if (!currEvent.GetCharName().Equals(string.Empty)) {
						defeatDescriptions.Add(currEvent.GetCharName() + " is defeated.");
					}
					if (currEvent.GetNumber() != GameEvent.IGNORE_NUMBER) {
						defeatDescriptions.Add("Any " + Faction.GetName(currEvent.GetNumber()).ToLower() + " is defeated.");
					}
					// The "entire army" line needs a character of that name in the registry's list
					// that is not an ally, with a number other than 0.
					Char c = mReg.charList.GetCharByName(currEvent.GetCharName());
					if (c != null && !c.IsAlly() && currEvent.GetNumber() != 0){
						defeatDescriptions.Add("Your entire army was defeated.");
					}
				}
				if (currEvent.GetEventType() == GameEvent.EVT_TURN_ENDED) {
					defeatDescriptions.Add(currEvent.GetCharName() + " is undefeated after " + currEvent.GetNumber() + " turns.");
				}
				break;
		}
	}
	
	/// <summary>
	/// Defaults apply only when no event produced a line for that list.
	/// </summary>
	private void AddDefaultWinLossDescriptionsIfRequired() {
		if (victoryDescriptions.Count == 0) {
			victoryDescriptions.Add("Defeat all opponents.");
		}
		if (defeatDescriptions.Count == 0) {
			defeatDescriptions.Add("Your entire army was defeated.");
		}
	}
	
	
	/// <summary>
	/// Builds the reward lines from events that grant gold, items, companions or hirable classes.
	/// </summary>
	private void DerivateRewards(GameEvent currEvent){
		switch(currEvent.GetActionType()){
			
			case GameEvent.ACTION_ADD_GOLD :
				rewards.Add( currEvent.GetNumber() + " Gold");
				break;
		
			case GameEvent.ACTION_ADD_ITEM_TO_INVENTORY :
				// For item rewards, the event's coordinate is reused as the two byte keys for the
				// item lookup.
				Item item = mReg.items.GetItem((byte) currEvent.GetCoord().GetX(), (byte) currEvent.GetCoord().GetY());
				string itemTitle = string.Empty;
				// The name is prefixed by band: "@L" for types from 80 up, "@R" for 50 to 79, and
				// nothing for standard types. Type 53 named Bow therefore gives "@RBow".
				if (item.type >= Item.LEGENDARY_ITEMS_MIN_ID){   //legendary
					itemTitle = "@L";
				} else if (item.type >= Item.UNIQUE_ITEMS_MIN_ID){           //unique
					itemTitle = "@R";
				}
				itemTitle += item.name;
				rewards.Add(itemTitle);
				break;
			
			case GameEvent.ACTION_SET_POOL_FLAG :
				// Scenario 1 and a number of 0 add no companion line, and the Contains check keeps
				// the line from appearing twice.
				if (scenId == 1 || currEvent.GetNumber() == 0){
					break;
				}
				if (!rewards.Contains("New companion(s)")){
					rewards.Add("New companion(s)");
				}
				break;
			
			case GameEvent.ACTION_ADD_HIRABLE_MERC :
				if (scenId == 1 || currEvent.GetNumber() == 0){
					break;
				}
				// If the class lookup throws, the hire line is simply left out.
				try {
					string charClassName = CharFactory.GetCharClassSpecification(mReg, (byte) currEvent.GetNumber()).className;
					rewards.Add(charClassName + " available for hire");
				} catch {}
				break;
		}
	}
	
	/// <summary>
	/// Shows the mission panel with the derived lists; the caller supplies the callback and decides
	/// whether cancel is allowed.
	/// </summary>
	public void DisplayScenarioDescription(bool cancelEnabled, GUICallbackDelegate callback){
		mReg.game.panelMissionDescription.Show(mReg, callback, 
				campaignId, scenId, spawnLvl, 
				scenTitle, scenDescription, 
				victoryDescriptions, defeatDescriptions, rewards, 
				cancelEnabled);
	}
	
	/// <summary>
	/// Variant for a new game, which uses the game service's new-game callback and always disables
	/// cancel.
	/// </summary>
	public void DisplayScenarioDescriptionNewGame(){
		mReg.game.panelMissionDescription.Show(mReg, new GUICallbackDelegate(mReg.game.CallbackScenarioDescriptionNewGame), 
				campaignId, scenId, spawnLvl,
				scenTitle, scenDescription, 
				victoryDescriptions, defeatDescriptions, rewards, 
				false);
	}
}

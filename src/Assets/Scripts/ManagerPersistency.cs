/*
 * Saves and restores a whole game state as a binary slot file under the persistent data path, plus
 * a separate Info file holding per-slot labels and a save counter. Save serializes into memory
 * through WriteContents, which writes campaign progress, scenario, turn, cursor, camera, objects,
 * both character pools, the character list, buffs and inventory, with WriteCharacter handling each
 * character. Load opens the slot file, and ReadContents clears the live lists, reads the same
 * fields back in the same order, rebuilds the scenario grid and restores characters through
 * ReadCharacter. Any change to one side's field order or types must be mirrored on the other, or
 * every later field is misread.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Shares the registry's character list, ally pool, scenario manager and item manager, so loading
/// overwrites the same objects the rest of the game reads.
/// </summary>
public class ManagerPersistency {
   private CharList charList; 
   private CharPool allyPool;
   
   private SystemRegistry mReg;
   
   private ManagerScenario sm;
   private ManagerItems items;

   /// <summary>
   /// Save holds this lock across serialization, the slot-file write and the Info write; since it
   /// is public, other code can take it to stay out of a save in progress.
   /// </summary>
   public object mSaveLock;

   /// <summary>
   /// Copies references out of the registry, so those registry members must already be set when
   /// this runs; a registry member replaced later is not seen through these cached fields.
   /// </summary>
   public ManagerPersistency(SystemRegistry reg) {
      mReg = reg;

      sm = mReg.sm;
      charList = mReg.charList;      
      allyPool = mReg.allyPool;
      items = mReg.items;
      mSaveLock = new object();
   }
   
   /// <summary>
   /// Name of the file that holds labels for every slot, kept apart from the slot files themselves.
   /// </summary>
   private static string SAVE_SLOT_INFO   = "Info"; 

   /// <summary>
   /// Returns null when the slot file cannot be opened or an exception escapes; read errors inside
   /// ReadContents are caught there, so a partly read file can still return a grid with the lists
   /// only partly refilled.
   /// </summary>
   public TileGrid Load(int slotNo) {
      TileGrid tileGrid = null;
      string path = Application.persistentDataPath + "/" + GetSlotName(slotNo);

      try {
      using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
      using (System.IO.BinaryReader br = new System.IO.BinaryReader(fs)) {
         br.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
         tileGrid = ReadContents(br, slotNo);
         br.Close();
      }
      }
      } catch {};
      return tileGrid;
   } // Load

   /// <summary>
   /// Serializes into a MemoryStream first, so the slot file is replaced only after WriteContents
   /// reports success; on failure it returns before touching the slot file or the Info file, though
   /// the last-saved slot label has already been set in gameSaveInfo.
   /// </summary>
   public void Save(int slotNo, string campaignId, int scenId, int turnNo, TileGrid tileGrid, GameSaveInfo gameSaveInfo) {
      lock (mSaveLock) {
      string path = Application.persistentDataPath + "/" + GetSlotName(slotNo);

      gameSaveInfo.SetLastSavedSlotLabel(slotNo);
      
      using (System.IO.MemoryStream ms = new System.IO.MemoryStream()) {
      using (System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms)) {
         if (!WriteContents(bw, campaignId, scenId, turnNo, tileGrid))
            return;
         bw.Close();
      } // using
      // WriteAllBytes creates or overwrites the slot file in one call with the complete buffer.
      System.IO.File.WriteAllBytes(path, ms.ToArray());
      } // using

      if (gameSaveInfo != null)
         SaveSlotInfo(gameSaveInfo);
      } // lock
   } // Save

   /// <summary>
   /// Returns false after logging if any write throws, and the caller then discards the buffer. The
   /// sequence of writes here is the file format and must match ReadContents step for step.
   /// </summary>
   private bool WriteContents(System.IO.BinaryWriter bw, string campaignId, int scenId, int turnNo, TileGrid tileGrid) {
      try {
      // Leading byte of the format, read back by ReadContents as fileSource before the campaign
      // id.
      bw.Write((byte)7);
      bw.Write(campaignId); // string format 'allCampaignId'
      bw.Write(mReg.sm.GetCampaignRecord().accomplishedScenarios); // number of newly accomplished scenarios in different campaigns
      FlexList recs = mReg.sm.GetCampaignRecord().GetScenariosAccomplished();
      // Each list is written as an int count followed by its entries, which tells the reader how
      // many entries to consume.
      bw.Write(recs.Count); // how many scenarios
      for (int i = 0; i < recs.Count; i++) {
         ScenarioRecord sr = (ScenarioRecord)recs[i];
         bw.Write(sr.id);
      }
      FlexList hirables = mReg.sm.GetCampaignRecord().GetHirableMercs();
      bw.Write(hirables.Count); // how many hirable mercs
      for (int i = 0; i < hirables.Count; i++) {
         // Each hirable entry is narrowed to one byte; Convert.ToByte throws for values above 255,
         // which makes the whole save fail.
         bw.Write(System.Convert.ToByte(hirables[i]));
      }
      bw.Write(scenId);
      bw.Write(turnNo);
      bw.Write(mReg.enemyPool.GetSpawnProbability());
        bw.Write(Char.GetGold());

      bw.Write(mReg.cursor.GetX());
      bw.Write(mReg.cursor.GetY());

      // Camera position is stored as three floats; ReadContents clamps z to the zoom range when
      // restoring.
      bw.Write(Camera.main.transform.position.x);  
      bw.Write(Camera.main.transform.position.y);  
      bw.Write(Camera.main.transform.position.z);  

      bw.Write(Faction.IsWarNeutralAlly());
      bw.Write(Faction.IsWarNeutralEnemy());

      // objects
      bw.Write(mReg.objList.GetSize());
      IEnumerator enObjList = mReg.objList.GetEnumerator();
      while (enObjList.MoveNext()) {
         Obj currObj = (Obj)enObjList.Current;
         // Each object is stored as type, info string and position, matching the four reads passed
         // to objList.Add on load.
         bw.Write(currObj.GetType());
         bw.Write(currObj.GetInfo());
         bw.Write(currObj.GetX());
         bw.Write(currObj.GetY());
      }
      bw.Write(allyPool.GetMaxActiveFactionMembers());
      bw.Write(mReg.enemyPool.GetMaxActiveFactionMembers());
      // pool for allied fighters
      bw.Write(allyPool.GetSize());
      IEnumerator enumAllyCharPool = allyPool.GetEnumerator();
      while (enumAllyCharPool.MoveNext()) {
           Char currChr = (Char)enumAllyCharPool.Current;
           WriteCharacter(currChr, bw);
      } // while fighters in the pool
      bw.Write(mReg.enemyPool.GetSize());
      enumAllyCharPool = mReg.enemyPool.GetEnumerator();
      while (enumAllyCharPool.MoveNext()) {
            Char currChr = (Char)enumAllyCharPool.Current;
            WriteCharacter(currChr, bw);
      } // while fighters in the enemy pool

      // persisted fighters
      bw.Write(charList.GetSize());
      IEnumerator enumCharList = charList.GetEnumerator();
      while (enumCharList.MoveNext()) {
         Char currChr = (Char)enumCharList.Current;
         WriteCharacter(currChr, bw);
      } // while characters in the list

      // persisted buffs
      bw.Write(mReg.buffList.GetSize());
      enumCharList = mReg.buffList.GetEnumerator();
      while (enumCharList.MoveNext()) {
         Buff currBuff = (Buff)enumCharList.Current;
         // Buff fields go out in the order the Buff constructor takes them when loading.
         bw.Write(currBuff.name);
         bw.Write(currBuff.factionSrc);
         bw.Write(currBuff.attrib);
         bw.Write(currBuff.amount);
         bw.Write(currBuff.duration);
      } // while buffs in the list

      // items
        items.SaveInventoryItems(bw);
      } // try
      catch {
         Debug.Log("Error while saving the game");
         return false;
      } // catch
      return true;
   } // WriteContents

   /// <summary>
   /// Writes one character record whose fields and order must match ReadCharacter. The catch only
   /// rethrows, so an error reaches WriteContents, which fails the save.
   /// </summary>
   private void WriteCharacter(Char chr, System.IO.BinaryWriter bw) {
      try {
      bw.Write(chr.GetClassId());
      bw.Write(chr.GetLvl());
      bw.Write(chr.GetFirstName());
      bw.Write(chr.GetX());
      bw.Write(chr.GetY());
      bw.Write(chr.GetFaction());
      bw.Write(chr.IsKeyChar());
      bw.Write(chr.GetEliteLvl());
      bw.Write(chr.IsSummoned());
      // items
      for (int j = 0; j <= 3; j++) {
         bw.Write(chr.equipment[j].type);
         bw.Write(chr.equipment[j].lvl);
      }
      bw.Write(chr.GetExp());
      bw.Write(chr.GetHP());
      bw.Write(chr.GetTurnsStillKnockedOut());
      bw.Write(chr.GetSP());
      bw.Write(chr.GetAgg());
      bw.Write(chr.HasFinishedTurn());
      bw.Write(chr.IsHidden());
      bw.Write(chr.IsPoolCharacter());
      bw.Write(chr.GetAIRole());
      // The courier target is stored as its two coordinates and rebuilt as a new Coord on load.
      bw.Write(chr.GetAICourierTarget().GetX());
      bw.Write(chr.GetAICourierTarget().GetY());
      bw.Write(chr.GetFocussedAttrib());
      } // try
      catch {
         throw;
      } // catch
   } // WriteCharacter

   /// <summary>
   /// Clears the character list, both pools and the object list before reading, so a failure
   /// partway leaves them empty or partly filled rather than holding the previous game. Returns the
   /// grid built by CreateScenario, or null if reading fails before that point.
   /// </summary>
   private TileGrid ReadContents(System.IO.BinaryReader br, int slotNo) {
      charList.Clear();
      allyPool.Clear();
      mReg.enemyPool.Clear();
      mReg.objList.Clear();
      TileGrid retVal = null;
      try {
      int sourceType = Platform.CSHARP;
      byte fileSource = Platform.ReadByte(br, sourceType);
      string campaignId = Platform.ReadString(br, sourceType); // string format 'allCampaignId'
      // Progress goes into the campaign record named by the stored id; the scenario and hirable
      // lists are reset first, so loaded entries replace the existing ones rather than adding to
      // them.
      mReg.cmps.GetCampaignRecord(campaignId).accomplishedScenarios = Platform.ReadInt(br, sourceType);
      mReg.cmps.GetCampaignRecord(campaignId).ResetScenarioAccomplished();
      int scenRecCount = Platform.ReadInt(br, sourceType);
      for (int i = 0; i < scenRecCount; i++) {
         int scenRecId = Platform.ReadInt(br, sourceType);
         mReg.cmps.GetCampaignRecord(campaignId).EnforceScenarioAccomplished(scenRecId);
      }
      mReg.cmps.GetCampaignRecord(campaignId).ResetHirableMercs();
      int hirableCount = Platform.ReadInt(br, sourceType);
      for (int i = 0; i < hirableCount; i++) {
         byte class_id = Platform.ReadByte(br, sourceType);
         mReg.cmps.GetCampaignRecord(campaignId).AddHirableMerc(class_id);
      }
      int scenId = Platform.ReadInt(br, sourceType);
      sm.SetScenId(scenId);
      sm.SetTurnNo(Platform.ReadInt(br, sourceType));
      mReg.enemyPool.SetSpawnProbability(Platform.ReadInt(br, sourceType));
        Char.SetGold(Platform.ReadInt(br, sourceType));
      // An autosave slot rebuilds the scenario with id 0 and the true flag instead of the stored
      // scenario id; the grid must exist before the camera is initialised on it.
      if (slotNo == GameSaveInfo.SLOT_AUTOSAVE) {
         retVal = sm.CreateScenario(campaignId, 0, true);
      } else {
         retVal = sm.CreateScenario(campaignId, scenId, false);
      }
      mReg.camera.Init(retVal);

      // Cursor coordinates are read for every slot to keep the stream aligned, but they are
      // applied only for slots other than autosave.
      int cx = Platform.ReadInt(br, sourceType);
      int cy = Platform.ReadInt(br, sourceType);
      if (slotNo != GameSaveInfo.SLOT_AUTOSAVE) {
         mReg.cursor.SetXY(cx, cy);
      }

      float tx = Platform.ReadFloat(br, sourceType);
      float ty = Platform.ReadFloat(br, sourceType);
      float tz = Platform.ReadFloat(br, sourceType);
      if (sourceType == Platform.JAVA) {
         tz = -9.7f;
      }
      // Clamping keeps the stored depth inside the camera's zoom range; for example, a stored z
      // below zoomMinZ is restored as zoomMinZ.
      tz = Mathf.Clamp(tz, mReg.camera.zoomMinZ, mReg.camera.zoomMaxZ);
      mReg.camera.transform.position = new Vector3(tx, ty, tz);
      mReg.camera.Reset();
      mReg.camera.SnapToGrid();
      if (sourceType == Platform.JAVA && scenId == 0) {
         mReg.camera.SetGridPositionCentred(cx + 1, cy);
      }

      Faction.DeclareWarNeutralAlly(Platform.ReadBoolean(br, sourceType));
      Faction.DeclareWarNeutralEnemy(Platform.ReadBoolean(br, sourceType));

      // objects
      int objCount = Platform.ReadInt(br, sourceType);
      for (int i = 0; i < objCount; i++) {
         byte objtype = Platform.ReadByte(br, sourceType);
         string objInfo = Platform.ReadString(br, sourceType);
         int objX = Platform.ReadInt(br, sourceType);
         int objY = Platform.ReadInt(br, sourceType);
         mReg.objList.Add(objtype, objInfo, objX, objY);
      } // while objects in the saved game file

      allyPool.SetMaxActiveFactionMembers(Platform.ReadInt(br, sourceType));
      mReg.enemyPool.SetMaxActiveFactionMembers(Platform.ReadInt(br, sourceType));
      // pool for allied fighters
      int allyCharPoolCount = Platform.ReadInt(br, sourceType);
      for (int i = 0; i < allyCharPoolCount; i++) {
         Char chrNext = ReadCharacter(br, sourceType);
         allyPool.Add(chrNext);
      } // while allies in the pool
      allyCharPoolCount = Platform.ReadInt(br, sourceType);
      for (int i = 0; i < allyCharPoolCount; i++) {
         Char chrNext = ReadCharacter(br, sourceType);
         mReg.enemyPool.Add(chrNext);
      } // while enemies in the pool

      // saved chars (named chars, mercs, live chars, captives, etc.)
      int charListCount = Platform.ReadInt(br, sourceType);
      for (int i = 0; i < charListCount; i++) {
         Char chrNext = ReadCharacter(br, sourceType);
         charList.Add(chrNext);
      } // while characters in the list

      // saved buffs
      mReg.buffList.Clear();
      int buffListCount = Platform.ReadInt(br, sourceType);
      for (int i = 0; i < buffListCount; i++) {
         // C# evaluates arguments left to right, so the five reads consume name, factionSrc,
         // attrib, amount and duration in the order WriteContents wrote them.
         Buff buffNext = new Buff(Platform.ReadString(br, sourceType), Platform.ReadInt(br, sourceType), Platform.ReadByte(br, sourceType), Platform.ReadInt(br, sourceType), Platform.ReadInt(br, sourceType));
         mReg.buffList.AddBuff(buffNext);
      } // while buffs in the list

      // inventory
      items.LoadInventoryItems(br, sourceType);
      } // try
      catch {
         Debug.Log("Error while loading the save game");
      } // catch
      return retVal;
   } // ReadContents

   /// <summary>
   /// Creates the character from its identity fields first, then overwrites the state read
   /// afterwards; the read order matches WriteCharacter.
   /// </summary>
   private Char ReadCharacter(System.IO.BinaryReader br, int sourceType) {
      byte cid = Platform.ReadByte(br, sourceType);
      int lvl = Platform.ReadInt(br, sourceType);
      string firstName = Platform.ReadString(br, sourceType);
      int x = Platform.ReadInt(br, sourceType);
      int y = Platform.ReadInt(br, sourceType);
      int factionType = Platform.ReadInt(br, sourceType);
      bool isKeyChar = Platform.ReadBoolean(br, sourceType);
      int eliteLvl = Platform.ReadInt(br, sourceType);
      bool isSummoned = Platform.ReadBoolean(br, sourceType);

      Char chr = CharFactory.Create(mReg, true, cid, lvl, firstName, x, y, factionType, isKeyChar, eliteLvl, isSummoned, true);

      // Items
      for (int j = 0; j <= 3; j++) {
         chr.equipment[j].type = Platform.ReadByte(br, sourceType);
         chr.equipment[j].lvl = Platform.ReadByte(br, sourceType);
      }
      for (int j = 0; j <= 3; j++) {
         mReg.items.EquipItem(chr, chr.equipment[j].type, chr.equipment[j].lvl);
      }
      
      chr.SetExp(Platform.ReadInt(br, sourceType));
      chr.SetHP(Platform.ReadInt(br, sourceType));
      chr.SetTurnsStillKnockedOut(Platform.ReadInt(br, sourceType));
      chr.SetSP(Platform.ReadInt(br, sourceType));
      chr.SetAgg(Platform.ReadInt(br, sourceType));
      chr.SetFinishedTurn(Platform.ReadBoolean(br, sourceType));
      chr.SetHidden(Platform.ReadBoolean(br, sourceType));
      chr.SetPoolCharacter(Platform.ReadBoolean(br, sourceType));
      chr.SetAIRole(Platform.ReadInt(br, sourceType));
      chr.SetAICourierTarget(new Coord(Platform.ReadInt(br, sourceType), Platform.ReadInt(br, sourceType)));
      chr.SetFocussedAttrib(Platform.ReadByte(br, sourceType));
      // Applies the focus boost for the stored attribute, using the level read at the start of the
      // record.
      Focus.ApplyAttribChange(chr, chr.GetFocussedAttrib(), Focus.GetAttribBoost(chr.GetFocussedAttrib(), lvl));
      return chr;
   } // ReadCharacter

   /// <summary>
   /// Maps slot numbers to file names: 2 gives slot2; the autosave, suspension and SLOT_5 constants
   /// give slot4, slot5 and slot6; and any other number gives unknown.
   /// </summary>
   public string GetSlotName(int slotNo) {
      switch (slotNo) {
      case 0 : case 1 : case 2 : case 3 :
         return "slot" + slotNo;
      case GameSaveInfo.SLOT_AUTOSAVE :
         return "slot4";
      case GameSaveInfo.SLOT_SUSPENSION :
         return "slot5";
      case GameSaveInfo.SLOT_5 :
         return "slot6";
      default :
          return "unknown";
      }
   } // GetSlotName
   
   /// <summary>
   /// Returns the per-slot labels from the Info file. The first open only checks that the file can
   /// be opened; when it cannot, every slot label is set empty, the conversion state is set, and
   /// the defaults are written with SaveSlotInfo and returned.
   /// </summary>
   public GameSaveInfo ReadSlotInfo() {
      GameSaveInfo retVal = new GameSaveInfo();
      try {
      using (System.IO.FileStream fs = new System.IO.FileStream(Application.persistentDataPath + "/" + SAVE_SLOT_INFO, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
      using (System.IO.BinaryReader br = new System.IO.BinaryReader(fs)) {
         br.Close();
      }
      }
      }
      catch {
         retVal.SetSlotLabelEmpty(GameSaveInfo.SLOT_1); retVal.SetSlotLabelEmpty(GameSaveInfo.SLOT_2); retVal.SetSlotLabelEmpty(GameSaveInfo.SLOT_3); retVal.SetSlotLabelEmpty(GameSaveInfo.SLOT_4); 
         retVal.SetSlotLabelEmpty(GameSaveInfo.SLOT_AUTOSAVE);
         retVal.SetSlotLabelEmpty(GameSaveInfo.SLOT_SUSPENSION);
         retVal.SetSlotLabelEmpty(GameSaveInfo.SLOT_5);
         retVal.SetConversionState("converted");
         SaveSlotInfo(retVal);
         return retVal;
      }

      // A failure during the full read keeps whatever fields were already read and marks only
      // SLOT_5 empty.
      try {
      using (System.IO.FileStream fs = new System.IO.FileStream(Application.persistentDataPath + "/" + SAVE_SLOT_INFO, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
      using (System.IO.BinaryReader br = new System.IO.BinaryReader(fs)) {
         br.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
         int counter = Platform.ReadInt(br, mReg.fileSource);
         retVal.SetSaveCounter(counter);
         int lastSavedSlotNo = Platform.ReadInt(br, mReg.fileSource);
         retVal.SetLastSavedSlotLabel(lastSavedSlotNo);
         retVal.SetSlotLabel(GameSaveInfo.SLOT_1, Platform.ReadString(br, mReg.fileSource));
         retVal.SetSlotLabel(GameSaveInfo.SLOT_2, Platform.ReadString(br, mReg.fileSource));
         retVal.SetSlotLabel(GameSaveInfo.SLOT_3, Platform.ReadString(br, mReg.fileSource));
         retVal.SetSlotLabel(GameSaveInfo.SLOT_4, Platform.ReadString(br, mReg.fileSource));
         retVal.SetSlotLabel(GameSaveInfo.SLOT_AUTOSAVE, Platform.ReadString(br, mReg.fileSource));
         retVal.SetSlotLabel(GameSaveInfo.SLOT_SUSPENSION, Platform.ReadString(br, mReg.fileSource));
         retVal.SetSlotLabel(GameSaveInfo.SLOT_5, Platform.ReadString(br, mReg.fileSource));
         // The conversion state sits at the end in its own try, so a file that ends after the
         // labels still loads them.
         try {
            retVal.SetConversionState(Platform.ReadString(br, mReg.fileSource));
         } catch {}
         br.Close();
      }
      }
      }
      catch {
         retVal.SetSlotLabelEmpty(GameSaveInfo.SLOT_5);
      }
      
      return retVal;
   } // ReadSlotInfo

   /// <summary>
   /// Rewrites the Info file from scratch in the order ReadSlotInfo reads it; errors are swallowed,
   /// so the caller gets no signal when the write fails.
   /// </summary>
   public void SaveSlotInfo(GameSaveInfo gameSaveInfo) {
      try {
      using (System.IO.FileStream fs = new System.IO.FileStream(Application.persistentDataPath + "/" + SAVE_SLOT_INFO, System.IO.FileMode.Create, System.IO.FileAccess.Write)) {
      using (System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs)) {
         bw.Write(gameSaveInfo.GetSaveCounter());
         bw.Write(gameSaveInfo.GetLastSavedSlotNo());
         bw.Write(gameSaveInfo.GetSlotLabel(GameSaveInfo.SLOT_1));
         bw.Write(gameSaveInfo.GetSlotLabel(GameSaveInfo.SLOT_2));
         bw.Write(gameSaveInfo.GetSlotLabel(GameSaveInfo.SLOT_3));
         bw.Write(gameSaveInfo.GetSlotLabel(GameSaveInfo.SLOT_4));
         bw.Write(gameSaveInfo.GetSlotLabel(GameSaveInfo.SLOT_AUTOSAVE));
         bw.Write(gameSaveInfo.GetSlotLabel(GameSaveInfo.SLOT_SUSPENSION));
         bw.Write(gameSaveInfo.GetSlotLabel(GameSaveInfo.SLOT_5));
         // The conversion state is written as the fixed text converted, whatever state
         // gameSaveInfo holds.
         bw.Write("converted");
         bw.Close();
      } // using
      } // using
      } // try
      catch {}
   } // SaveSlotInfo
} // class ManagerPersistency

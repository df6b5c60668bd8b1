/*
 * Keeps the labels for seven save slots (five manual, the autosave and the suspension save), the
 * last manual slot saved and a conversion flag, and picks which manual slot to overwrite next.
 * Manual labels take the form "#counter Won: n  timestamp@campaign", where the counter is static
 * and shared by every instance, and empty labels start with '<'. ImportGameSaves copies save files
 * from external storage into the persistent data path. If the slot info it reads back is not
 * marked converted, it re-reads that info as big-endian data and saves it again.
 */
using System;
using System.IO;
using UnityEngine;

public class GameSaveInfo {

	public const int SLOT_1 = 0;
	public const int SLOT_2 = 1;
	public const int SLOT_3 = 2;
	public const int SLOT_4 = 3;
	public const int SLOT_5 = 4;
    public const int SLOT_AUTOSAVE = 5;
    public const int SLOT_SUSPENSION = 6;
	
	private int lastSavedSlotNo;
	
	/// <summary>
	/// Manual slots start as empty strings, which IsSlotLabelEmpty does not report as empty;
	/// SetSlotLabelEmpty gives them their '&lt;' form.
	/// </summary>
	private string[] strSlotLabel = new string[]{string.Empty
		,string.Empty,string.Empty,string.Empty
		,string.Empty,"autosave","suspend"};

    public GameSaveInfo() {}
	
	/// <summary>
	/// Static, so the number keeps rising across all instances until SetSaveCounter replaces it.
	/// </summary>
	private static int saveCounter = 0; //increments number of saving done by player
	
	//this method is only useful for converting
	public int GetSaveCounter() {
        return saveCounter;
	}
	
	//this method is only useful for converting
	public void SetSaveCounter(int i){
		saveCounter = i;
	}
	
    public void IncSaveCounter() {
		
		GameSaveInfo.saveCounter++;
	}
	
	public void SetSlotLabelEmpty(int slotNo){
		
		// Slot 0 becomes "<empty slot 1>" and the autosave becomes "<autosave>", which
		// IsSlotLabelEmpty also reports as empty.
		if (slotNo == SLOT_AUTOSAVE)
		this.strSlotLabel[slotNo] = "<autosave>";
		else
		this.strSlotLabel[slotNo] = "<empty slot "+(slotNo+1)+">";
	}
	
	public bool IsSlotLabelEmpty(int slotNo){

        return strSlotLabel[slotNo].StartsWith("<") ? true : false;
	}
	
	public void SetSlotLabel(int slotNo, string str){
		this.strSlotLabel[slotNo] = str;
	}

    public void BuildSlotLabel(int slotNo, string campaignName, int noScenWon)
    {

        if (slotNo == SLOT_AUTOSAVE)
        {
            strSlotLabel[slotNo] = "autosave: Replay last scenario.";
        }else{
            // Only manual saves bump the counter; for example, a counter of 4 yields "#5 Won: 3
            // <time>@name".
            this.IncSaveCounter();
            string counter = "#" + GameSaveInfo.saveCounter;
            strSlotLabel[slotNo] = counter + " Won: " + noScenWon + "  " + GetTimeStamp() + '@' + campaignName;
        }        
	}
	
	public string GetSlotLabel(int slotNo){
		return this.strSlotLabel[slotNo];
	}
	
	public void SetLastSavedSlotLabel(int slotNo){
		// The autosave and suspension slots are ignored, so only a slot other than those two is
		// ever stored here.
		if (slotNo != SLOT_SUSPENSION && slotNo != SLOT_AUTOSAVE){
			this.lastSavedSlotNo = slotNo;
		}
	}
	
	public int GetLastSavedSlotNo(){
		return this.lastSavedSlotNo;
	}
	
	/// <summary>
	/// Returns the first slot whose label contains "&lt;empty". Otherwise it returns, among slots 0
	/// to 4 whose campaign after '@' matches, the one with the smallest counter. For example, "#3
	/// ..@A", "#9 ..@A" and "#2 ..@B" with campaign A give slot 0.
	/// </summary>
	public int GetOldestSlotNo(string campaignName){
		int oldestNo = 100000000; //(umm...)
		int oldestNoSlot = 0; //first slot index
        try
        {
            for (int i = 0; i < SLOT_AUTOSAVE; i++)
            {
                if (strSlotLabel[i].Contains("<empty"))
                {
                    return i; //OFFICIAL change s 2/9-13
                }
                else if (strSlotLabel[i].Contains("@"))
                {
                    //separate
                    String[] strArray = strSlotLabel[i].Split('@');
                    // Labels without '@' are not filtered by campaign and still take part in the
                    // comparison.
                    if (!strArray[1].Equals(campaignName))
                        continue;
                }
                // Takes the text between '#' and the first space, so "#12 Won: .." gives 12. A
                // label that does not parse throws, which ends the loop and keeps the best slot
                // found so far.
                String[] tmpArray = strSlotLabel[i].Substring(1).Split(' ');//chop the leading '#'
                int tmp = int.Parse(tmpArray[0]);
                if (tmp < oldestNo)
                {
                    oldestNo = tmp;
                    oldestNoSlot = i;
                }
            }
        }catch{}

		return oldestNoSlot;
	}

    private String GetTimeStamp()
    {
        // Formatted with the current culture, so the stamp's text depends on the device's locale.
        return DateTime.Now.ToString();
    }
	
	public void SetConversionState(string checkString){
		// Any text other than exactly "converted" clears the flag.
		if (checkString.Equals("converted")){
			this.flagConverted = true;
		} else {
			this.flagConverted = false;
		}
	}
	
	public bool IsConverted(){
		return this.flagConverted;
	}
	
	private bool flagConverted;

    public static String ImportGameSaves(SystemRegistry reg)
    {
        string result = string.Empty;
        string storage = Platform.GetExternalStoragePath();

        // An empty path means the Android lookup failed. The non-Android "/" becomes an empty
        // prefix, so the source path becomes "/kingturn".
        if (string.IsNullOrEmpty(storage))
        {
            return "(External) storage couldn't be found or isn't mounted properly. Please unplug USB cables connected to your device.";
        }

        if (storage.Equals("/")) { storage = string.Empty; }

        string srcPath = storage + "/kingturn"; //android default
        string destPath = Application.persistentDataPath + "/";
        string mergeFile = string.Empty;

        //LOCAL COPY
        try
        {
            //merge file info
            mergeFile = "Info";
            // The Info file is required: if it cannot be copied, nothing else is tried and an
            // error message is returned.
            File.Copy(Path.Combine(srcPath, mergeFile), Path.Combine(destPath, mergeFile), true);
            result = result + "Found TOC file:" + Path.Combine(srcPath, mergeFile) + ".^";
        }catch{
            return "File " + Path.Combine(srcPath, mergeFile) + " couldn't be found. Nothing imported.";
        }

        //individual slot info
        try
        {//slot0.bytes
            // Each slot file is optional; a failed copy is skipped without adding a line, and an
            // existing destination file is overwritten.
            mergeFile = "slot0";
            File.Copy(Path.Combine(srcPath, mergeFile), Path.Combine(destPath, mergeFile), true);
            result += "Slot 1 entry found.^";
        }
        catch { }
        try
        {//slot1.bytes
            mergeFile = "slot1";
            File.Copy(Path.Combine(srcPath, mergeFile), Path.Combine(destPath, mergeFile), true);
            result += "Slot 2 entry found.^";
        }
        catch { }
        try
        {//slot2.bytes
            mergeFile = "slot2";
            File.Copy(Path.Combine(srcPath, mergeFile), Path.Combine(destPath, mergeFile), true);
            result += "Slot 3 entry found.^";
        }
        catch { }
        try
        {//slot3.bytes
            mergeFile = "slot3";
            File.Copy(Path.Combine(srcPath, mergeFile), Path.Combine(destPath, mergeFile), true);
            result += "Slot 4 entry found.^";
        }
        catch { }
        try
        {//slot6.bytes
            // The reported names follow the message text rather than the file suffix: slot6 is
            // reported as Slot 5, slot4 as the autosave and slot5 as the suspension save.
            mergeFile = "slot6";
            File.Copy(Path.Combine(srcPath, mergeFile), Path.Combine(destPath, mergeFile), true);
            result += "Slot 5 entry found^";
        }
        catch { }
        try
        {//slot4.bytes
            mergeFile = "slot4";
            File.Copy(Path.Combine(srcPath, mergeFile), Path.Combine(destPath, mergeFile), true);
            result += "Autosave found.^";
        }
        catch { }
        try
        {//slot5.bytes
            mergeFile = "slot5";
            File.Copy(Path.Combine(srcPath, mergeFile), Path.Combine(destPath, mergeFile), true);
            result += "Suspension save found.^";
        }
        catch { }

        // Lines of the result are separated by '^'.
        result += "Import complete.^";


        //PROCESS GAME SAVES //3702
        GameSaveInfo esi = reg.pm.ReadSlotInfo();
        // Slot info that is not marked converted is read again with fileSource set to JAVA, so it
        // is parsed as big-endian, and then saved. fileSource is then set back to CSHARP.
        if (!esi.IsConverted())
        {           
            //flag 'External'
            reg.fileSource = Platform.JAVA; //read from external source
            GameSaveInfo esi2 = reg.pm.ReadSlotInfo(); //re-read in the file marked as external 
            reg.pm.SaveSlotInfo(esi2); //save info again
            
            //put back
            reg.fileSource = Platform.CSHARP;	//read from internal source                    
        }

        return result;
    }
}

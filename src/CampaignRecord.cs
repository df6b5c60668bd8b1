using System;
using UnityEngine;

/// <summary>
/// One campaign's scenario records with their completion flags, plus the set of hirable character
/// class ids.
/// </summary>
public class CampaignRecord {

	public string name;
	public string id;
	public string finalMessage; //added 10/6/2011 type1fix FR#26808
	public int noOfScenarios;
	public int accomplishedScenarios;

	private FlexList scenarioRecords;
	protected FlexList hirableCharClasses; //List of class id numbers (a byte type)

	protected SystemRegistry mReg;
	
	public CampaignRecord(SystemRegistry reg, string name, string id, int noOfScenarios, string finalMessage){
		mReg = reg;
		this.name = name;
		this.id = id;
		this.noOfScenarios = noOfScenarios;
		this.scenarioRecords = new FlexList();
		hirableCharClasses = new FlexList();
		accomplishedScenarios = 0;
		this.finalMessage = finalMessage;
	}
	
	public string GetId(){
		return this.id;	
	}

	public string GetName(){
		return this.name;	
	}
		
	public void AddScenario(int id, int availableAfterId, string title, int level, int type,int x, int y){
		ScenarioRecord sr = new ScenarioRecord(id,availableAfterId,title,level,type,x,y);
			
		this.scenarioRecords.Add(sr);		
	}

	
	/// <summary>
	/// Flags every record with this id, except repeatable bonus scenarios, which stay available.
	/// EnforceScenarioAccomplished flags those as well.
	/// </summary>
	public void SetScenarioAccomplished(int id){
		int size = scenarioRecords.Count;
		
		for (int i=0; i<size; i++){ //iterate thru 
			ScenarioRecord sr = (ScenarioRecord)scenarioRecords[i];
			
			//added 12/6/2011 FR#26792 not to update() record for bonus scen
			//this enables a repeatable bonus scens to do lvlup X times.
			//and only the mainstory scens could activate a branch of mainstory scens!
			if (sr.id == id && sr.type != ScenarioRecord.TYPE_BONUS_REPEAT) { //found it
				sr.flagAccomplished = true;
			}
		} //end of for
	}
	
	//12/8/2011 RESET677 for resetting H score support
	public void EnforceScenarioAccomplished(int id){
		int size = scenarioRecords.Count;
		
		for (int i=0; i<size; i++){ //iterate thru 
			ScenarioRecord sr = (ScenarioRecord)scenarioRecords[i];
			
			if (sr.id == id) { //found it
				sr.flagAccomplished = true;
			}
		} //end of for
	}
	
	public void ResetScenarioAccomplished(){
		int size = scenarioRecords.Count;
		
		for (int i=0; i<size; i++){ //iterate thru 
			ScenarioRecord sr = (ScenarioRecord)scenarioRecords[i];
			sr.flagAccomplished = false;
			
			
		} //end of for
	}
	
	//Returns the scenaro records availble for the player wrt to the completed scenarios data
	//highscore processing "mod" added bool highscore
	public FlexList GetScenariosAvailable(bool highscore){
		FlexList readyList = new FlexList();
		int size = this.scenarioRecords.Count;
		
		for (int i=0; i<size; i++){ //iterate thru all the scenario records
			ScenarioRecord sr = (ScenarioRecord)scenarioRecords[i];
							
			// In highscore mode, and in the lite build, only the prl campaign offers scenarios;
			// any other campaign returns an empty list.
			if(highscore && !GetId().ToLower().Equals("prl")) //not PRL
				continue;
			
			if(GameConfiguration.IS_LITE_VERSION && !GetId().ToLower().Equals("prl")) //760 LITE a active PRL??
				continue;
			
			// A locked scenario opens once the record its availableAfterId names is accomplished.
			// If no record has that id, it never opens.
			if (!sr.flagAccomplished && sr.availableAfterId == 0) { //available from the start
				
				readyList.Add(sr); //yes this scenario is ready to be played **********
				
			}else if(!sr.flagAccomplished) {
				for (int j=0; j < size; j++){
					ScenarioRecord completedSr = (ScenarioRecord)scenarioRecords[j];
					
					if (  (completedSr.flagAccomplished) && 
							sr.availableAfterId == completedSr.id) { 
						readyList.Add(sr); //yes this scenario is ready to be played
						
						break;
					}
				}
			}
		}
		return readyList;
	}
	
	private int GetOssig(int issig){
		if(GetId().ToLower().Equals("prl"))
			issig = 5007;
		
		return issig;
	}

	//Returns a flexlist of scenarios accomplished
	public FlexList GetScenariosAccomplished(){
		FlexList list = new FlexList();
		int size = this.scenarioRecords.Count;
		
		for (int i=0; i<size; i++){ //iterate thru 
			ScenarioRecord sr = (ScenarioRecord)scenarioRecords[i];
			if (sr.flagAccomplished) {
				list.Add(sr);
			}
		}
		return list;
	}
	
	//Returns a flexlist of all the scenario records
	public FlexList GetBonusScenarios(){
		// Returns the live list of all records, not a copy, so changes made by callers alter this
		// campaign.
		return this.scenarioRecords;
	}
	
	
	/// <summary>
	/// Keeps each class id once. The unboxing cast to byte assumes only bytes were ever added to
	/// the list.
	/// </summary>
	public void AddHirableMerc(byte classId){
		int size = hirableCharClasses.Count;
		bool flagDuplicated = false;
		//chk duplicaton
		for(int i=0; i<size;i++){
			byte id = (byte)hirableCharClasses[i];
			if(id == classId){
				flagDuplicated = true; break;		
			}
	}
		
		if(!flagDuplicated)	hirableCharClasses.Add(classId);
	}
	
	/// <summary>
	/// Live list; Clear or Add by the caller changes this campaign's hirable set.
	/// </summary>
	public FlexList GetHirableMercs(){	return hirableCharClasses; }
	
	public void ResetHirableMercs(){	hirableCharClasses.Clear(); }
}

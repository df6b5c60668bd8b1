using System;
using System.IO;
using UnityEngine;

//This loads all the campaigns that are in the binary file to the game.

public class Campaigns {

	protected FlexList vCampaigns;
	protected SystemRegistry mReg;

	public Campaigns(SystemRegistry reg) {
		mReg = reg;
		vCampaigns = new FlexList();

		//load the campaigns from the resource file.
		DetermineStoredCampaigns();
	}
		

	
	// Retrieves the Campaign
	public FlexList GetCampaigns(){
		return vCampaigns;
	}
	
	/// <summary>
	/// Compares ids case-insensitively and returns null when none matches; a null campaignId
	/// throws.
	/// </summary>
	public CampaignRecord GetCampaignRecord(string campaignId){
		CampaignRecord mObject = null;
		int size = vCampaigns.Count;
		for(int i=0; i<size; i++){
			mObject = (CampaignRecord) vCampaigns[i];
			if(mObject.GetId().ToLower().Equals(campaignId.ToLower())){
				return mObject;
			}
		}
		return null;
	}	
	
	
	
	// Reads the campaign resource file(cmps.bytes) and
	// forms a campaign list from the data stored in the file.
	private void DetermineStoredCampaigns(){
		
		// #5003 added try-catch
		try{
			
			// If the resource is missing, asset is null and the dereference below throws into the
			// catch.
			TextAsset asset = Resources.Load("scenarios/cmps") as TextAsset;
			Stream scenarios = new MemoryStream(asset.bytes);

			using(BinaryReader br = new BinaryReader(scenarios)){
				br.BaseStream.Seek(0, SeekOrigin.Begin); 
				
				// Every value in the file is read with the JAVA flag, starting with the campaign
				// count.
				int campaignCount = Platform.ReadInt(br,Platform.JAVA);
				
				for(int i=0; i < campaignCount ; i++){
			
					    String campName = Platform.ReadString(br,Platform.JAVA);
					    String campId = Platform.ReadString(br,Platform.JAVA);
					
					    //legacy value, not used
					    Platform.ReadInt(br,Platform.JAVA);//read and skip.
					    
					    // C# evaluates arguments left to right, so noOfScenarios is read before
					    // finalMessage. Reordering these calls would misread the file.
					    CampaignRecord theRecord = new CampaignRecord(mReg, campName, campId, Platform.ReadInt(br,Platform.JAVA), Platform.ReadString(br,Platform.JAVA));
		
					    //get scenario list
					   	int scenarioCount = Platform.ReadInt(br,Platform.JAVA);
				
					
					    // Each scenario has seven fields in this fixed order: id,
					    // availableAfterId, title, level, type, x, y.
					    for(int e=0; e < scenarioCount; e++){					
						
							//GET ID
							int scenarioId = Platform.ReadInt(br,Platform.JAVA);
							//GET availableAfterID
							int availableAfterId = Platform.ReadInt(br,Platform.JAVA);
							//GET Title
							string title  = Platform.ReadString(br,Platform.JAVA);
							//GET Level
							int level  = Platform.ReadInt(br,Platform.JAVA);
							int type = Platform.ReadInt(br,Platform.JAVA);
							int x= Platform.ReadInt(br,Platform.JAVA);
							int y= Platform.ReadInt(br,Platform.JAVA);
							theRecord.AddScenario(scenarioId, availableAfterId, title, level, type, x, y);
					
					    }
					
					    // 11/3/2011 fr#26930 tmp. configurations
						//SKIP storing a record if we got LITE, and it is for short/long campaign...
						if(GameConfiguration.IS_LITE_VERSION && !theRecord.id.ToLower().Equals("prl"))
							continue;
						// Non-prl campaigns are dropped in the lite build only after all their
						// scenarios are read, so the reader stays aligned on the next campaign.
						vCampaigns.Add(theRecord);
			
				}
				
				br.Close();
				
				Resources.UnloadAsset(asset);
			}
		}catch{
			// Any failure, including a missing asset or a truncated file, surfaces as this one
			// exception, and the original cause is discarded.
			throw new Exception(" Problem to load the campaign file: " + Application.dataPath);
		}
			
	}
	
	//bug#5245 special treatment for battle field
	public bool IsCampScenario(int scenId){
		return scenId==GameConfiguration.DEF_SCENARIO_CAMP ? true : false;
	}
}

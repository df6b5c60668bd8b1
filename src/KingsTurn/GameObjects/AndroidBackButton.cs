/*
 * On Android, quits the app on the first frame the back key (Escape) is held; a flag keeps Quit
 * from being called again on later frames.
 */
using UnityEngine;

public class AndroidBackButton : MonoBehaviour {
	
	
	private bool backKeyEventOngoing;
	
	public void Init(SystemRegistry reg){
			
	}
	
	//Handles the quit event(FR-25744)
	void Update () {
		if(Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKey(KeyCode.Escape))
				//back button
			{
	            if (backKeyEventOngoing)
	            {
	                return;
	            }
				
	            backKeyEventOngoing = true;				
	         	Application.Quit();
			}
		}
    }

}

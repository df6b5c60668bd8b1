/*
 * Campaign selection menu built on Menu. Each Show clears the old items before handing over to the
 * base Show. AddMenuItems lists one item per campaign and adds a single Cancel button.
 */
using UnityEngine;
using System.Collections;

public class PanelCampaign : Menu {
	
	protected Button btnCancel;
	
	protected override void AddMenuItems()
	{	startPosY = 0.17f;
		buttonDistanceY = 0.115f;
		
		FlexList campaignList = mReg.cmps.GetCampaigns();

		IEnumerator Enumerator = campaignList.GetEnumerator();
		while (Enumerator.MoveNext())
		{	CampaignRecord rec = (CampaignRecord) Enumerator.Current;
			
			// In highscore mode, or without the full version, only the campaign whose id is "prl"
			// (case-insensitive) is listed. Otherwise every campaign is listed.
			if (!rec.GetId().ToLower().Equals("prl") && (mReg.game.IsHighscore() || !mReg.iap.IsFullVersion()))
				continue;
			
			AddMenuItem(IMG_MENU_ICON_DEFAULT, rec.name);
		}
		
		// The Cancel button is created once and reused on later calls.
		if (btnCancel == null)
		{	btnCancel = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png");
			btnCancel.SetText("Cancel");
			btnCancel.transform.parent = gameObject.transform;
			btnCancel.SetPosition(0.719f, 0.8805f, -1.0f);
			btnCancel.name = "Button Cancel";		
	}	}
	
	public override void Show(SystemRegistry reg, GUICallbackDelegate callbackFunction)
	{	ResetMenuItems();
		base.Show(reg, callbackFunction);
	}
}

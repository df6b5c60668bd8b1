/*
 * A two-entry menu. AddMenuItems registers items whose labels have all digits stripped, and Show
 * builds the items on first use, stacks them vertically, stores the callback, clears the tap state
 * and activates the panel.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class PanelCrossAdvertisingMenu : Menu
{
	/// <summary>
	/// Indices follow the order of the AddMenuItem calls.
	/// </summary>
	public const int ITEM_CONTINUE = 0;
	public const int ITEM_MARKET = 1;

	protected override void AddMenuItems()
	{
		startPosY = 0.17f;
		buttonDistanceY = 0.115f;

		// Matches any single digit; Replace with an empty string deletes every digit, and the
		// letters left over become the label.
		Regex regex = new Regex (@"[0-9]");
		AddMenuItem(IMG_MENU_ICON_DEFAULT, regex.Replace("15523C3464o2334n354t364i363n62u3264e634", string.Empty));
		AddMenuItem(IMG_MENU_ICON_DEFAULT, regex.Replace("1141C36366h1421e36c1231k162 13t224h2574e8 71t124i6t754l3e8 234b6e3634l2o64w24", string.Empty));
	}

	public void Show(SystemRegistry reg, GUICallbackDelegate callbackFunction)
	{
		mReg = reg;

		if (!flagInitialized)
		{
			CreateMenuItems();
			flagInitialized = true;
		}
		
		int menuSize = textList.Count;
		for (int i = 0; i < menuSize; ++i)
		{
			// Item i sits at startPosY + buttonDistanceY * i; item 1 lands at 0.17 + 0.115 =
			// 0.285.
			float newY = startPosY + (buttonDistanceY * i);
			
			float centerX = button[i].GetCenterX();
			
			button[i].SetPosition (centerX, newY, 0.0f);
			// Icon and text are centred vertically on their button: newY + (buttonHeight -
			// ownHeight) / 2.
			icon[i].SetPosition(centerX + 0.02f, newY + (button[i].GetHeightInScreenSpace() - icon[i].GetHeightInScreenSpace())/2.0f,-0.5f);
			text[i].SetPosition(centerX + 0.14f, newY + (button[i].GetHeightInScreenSpace() - text[i].GetHeightInScreenSpace())/2.0f,-0.5f);
		}
		
		this.gameObject.SetActive(true);
		
		// Clears tap tracking so input from before this Show is not counted.
		startTapPosition = Vector3.zero;
		
		callInputHandler = callbackFunction;
		
		mouseClickStarted = false;
	}
}

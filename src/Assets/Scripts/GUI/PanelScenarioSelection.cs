/*
 * Shows the campaign's scenarios that are available now as menu items, each labelled with its
 * title and level, plus a Cancel button. It reports the chosen scenario's id to the caller's
 * callback. Show stores that callback and hands the base menu its own CallbackMenuItem, which
 * turns a selected item index back into a record of scenarioList.
 */
using UnityEngine;
using System.Collections;

public class PanelScenarioSelection : Menu
{
	protected Button btnCancel;

	private FlexList scenarioList;
	private GUICallbackDelegate callScenarioHandler;

	protected override void AddMenuItems()
	{
		startPosY = 0.02f;
		buttonDistanceY = 0.115f;

		scenarioList = mReg.sm.GetCampaignRecord().GetScenariosAvailable(mReg.game.IsHighscore());

		IEnumerator Enumerator = scenarioList.GetEnumerator();
		while (Enumerator.MoveNext())
		{
			ScenarioRecord rec = (ScenarioRecord) Enumerator.Current;
			AddMenuItem(IMG_MENU_ICON_DEFAULT, rec.title + " (Lv." + rec.level + ")");
		}

		// Created once, then kept for later Show calls.
		if (btnCancel == null)
		{
			btnCancel = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png", 1.0f);
			btnCancel.SetText("Cancel");
			btnCancel.transform.parent = gameObject.transform;
			btnCancel.SetPosition(0.719f, 0.8805f, -1.0f);
			btnCancel.name = "Button Cancel";
		}
	}

	// lists the scenarios of the running campaign which can be played now
	public override void Show(SystemRegistry reg, GUICallbackDelegate callbackFunction)
	{
		ResetMenuItems();
		callScenarioHandler = callbackFunction;
		base.Show(reg, CallbackMenuItem);
	}

	// returns the id of the chosen scenario, or -1 if the panel was closed
	private void CallbackMenuItem(int selectedItem)
	{
		if (selectedItem < 0)
		{
			callScenarioHandler(-1);
			return;
		}
		// Items were added in scenarioList order, so the index selects the matching record.
		callScenarioHandler(((ScenarioRecord) scenarioList[selectedItem]).id);
	}
}

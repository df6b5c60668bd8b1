/*
 * Screen that explains importing game saves from an older export and lets the player trigger it.
 * Show builds the widgets once, clears the log line, activates the panel, stores the callback and
 * unblocks input. A released click on Import opens a yes/no dialog and ignores this panel's clicks
 * until the answer arrives; a yes runs GameSaveInfo.ImportGameSaves and shows its returned text in
 * the log. A click on Close hides the panel and reports -1.
 */
using UnityEngine;

public class PanelImport : MonoBehaviour
{
	private GUICallbackDelegate callInputHandler;
	
	private SystemRegistry mReg;
	
	private bool flagInitialized = false;

	/// <summary>
	/// Set while the confirmation dialog is open so that Update ignores clicks meant for the
	/// dialog; the dialog callback clears it whatever the answer, and Show clears it too.
	/// </summary>
	private bool flagUserInputBlocked = false;

	private ScreenSprite background;
	
	private Button btnClose;
	private Button btnImport;
	
	private FontBasic fontHeader;
	private FontBasic fontDescription;
	private FontBasic fontLog;
	
	public void Show(SystemRegistry reg, GUICallbackDelegate callbackFunction)
	{
		mReg = reg;
		
		if (!flagInitialized)
		{
			CreateEntries();
			flagInitialized = true;
		}
		
		InitEntries();
		
		this.gameObject.SetActive(true);
		
		MouseController.Reset();
		
		callInputHandler = callbackFunction;

		flagUserInputBlocked = false;
	}
	
	private void CreateEntries ()
	{
		background = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "bg.png");
		background.transform.parent = this.gameObject.transform;
		background.SetPosition(0.0f, 0.0f, 0);
		background.name = "Background";

		btnClose = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png", 1.0f);
		btnClose.SetText("Close");
		btnClose.transform.parent = this.gameObject.transform;
		btnClose.SetPosition(0.719f, 0.8805f, -1);
		btnClose.name = "Button Close";

		btnImport = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png", 1.0f);
		btnImport.SetText("Import");
		btnImport.transform.parent = this.gameObject.transform;
		// Import takes Close's horizontal centre at mid-height.
		btnImport.SetPosition(btnClose.GetCenterX(), 0.5f, -1.0f);
		btnImport.name = "Button Close";

		fontHeader = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontHeader.transform.parent = this.gameObject.transform;
		fontHeader.SetColorMaterial(GameConfiguration.COLOR_TEXT);
		fontHeader.SetText("Import old game saves", 0.92f, 0.0f);
		fontHeader.SetPosition(fontHeader.GetCenterX(), 0.015f, -1);

		fontDescription = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 0.8f);
		fontDescription.transform.parent = this.gameObject.transform;

		string description = "If you have never used the 'Export' functionality of an older game version, you won't find anything useful here. ^";
		description += "Backup of game saves and device synchronization is done from now on via the normal Load / Save dialogue.^^";
		description += "You can still import game saves made with an older game version using the button below, however.^^";
		description += "1) If the game doesn't find exported game saves, everything remains unchanged.^^";
		description += "2) A successful import will delete all game saves and replace them with the imported ones. There is no merging of single save slots. Everything will be wiped clean.^^";
		description += "3) Don't try to manually move old game saves to the new cloud repository or the other way around. The old export / import mechanism and the new cloud system are NOT compatible.";

		fontDescription.SetText(description, 0.93f, 0.0f);
		fontDescription.SetPosition(0.04f, 0.06f, -1.0f);

		// No text or position is set here; each import result decides both later.
		fontLog = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 0.8f);
		fontLog.transform.parent = this.gameObject.transform;
		fontLog.SetColorMaterial(GameConfiguration.COLOR_GREY);
	}
	
	private void InitEntries()
	{
		// Clears the log from any earlier import each time the panel is shown.
		fontLog.SetText(string.Empty);
	}

	private void ImportGameSavesQuery()
	{
		flagUserInputBlocked = true;
		// Input stays blocked until CallbackConfirmImport runs.
		mReg.game.dlgYesNo.Show(mReg, "Import", "Do you really want to import old game saves now? Your current game progress and all local game saves will be deleted if data are found.", CallbackConfirmImport);
	}

	private void CallbackConfirmImport(int choice)
	{
		// Only YES imports; any other choice just unblocks input and leaves the log unchanged.
		if (choice == DlgYesNo.YES)
		{
			string logText = GameSaveInfo.ImportGameSaves(mReg);
			fontLog.SetText(logText, 0.93f, 0.0f);
			// The log is placed below the description text.
			fontLog.SetPosition(0.04f, 0.64f, -1.0f);
		}

		flagUserInputBlocked = false;
	}

	private void Update()
	{
		if (flagUserInputBlocked)
		{
			return;
		}

		if (MouseController.IsButtonReleased())
		{
			if (btnClose.HitTest(Input.mousePosition))
			{
				ReturnResult(-1);
			}
			if (btnImport.HitTest(Input.mousePosition))
			{
				ImportGameSavesQuery();
			}
		}
	}
	
	/// <summary>
	/// Hides the panel before invoking the callback.
	/// </summary>
	private void ReturnResult(int result)
	{
		this.gameObject.SetActive(false);
		callInputHandler(result);
	}
	
	public void SetActive(bool flag)
	{
		this.gameObject.SetActive(flag);
	}
}

/*
 * Shows the load or save screen as a list of slots with a cursor, plus buttons to cancel, link a
 * cloud account, and back up or restore saves. Show reads the slot info and lays out the slots:
 * five for saving, six for loading. Tapping a slot moves the cursor, and tapping the chosen slot
 * again asks for confirmation. It then returns the slot number to the caller's delegate, while
 * Cancel returns -1. Backup and restore run through the cloud object, and coroutines wait a fixed
 * 5.8 seconds before reporting the result or rereading the slot info. FlagInputActive gates Update
 * while dialogs or cloud work are pending.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class PanelLoadSave : MonoBehaviour
{	
	public const byte MODE_LOAD = 1;
	public const byte MODE_SAVE = 2;
	/// <summary>
	/// Top of the first slot row, in normalized screen units from the top. Both cursor placement
	/// and tap detection use it.
	/// </summary>
	private const float CURSOR_START_POS = 0.07f;
	private GUICallbackDelegate callInputHandler;
	private SystemRegistry mReg;
	private ScreenSprite background;
	private ScreenSprite cursor;
	private FontBasic fontHeader;
	private ScreenSprite[] fontSlotSprite;
	private FontBasic[] fontSlotInfo;
	private FontBasic[] fontSlotScen;
	private bool flagInitialized;
	private Button btnCancel;
	private Button btnBackupRestore;
	private Button btnLink;
	private byte mode;
	private GameSaveInfo gameSaveInfo;
	private float cursorX;
	/// <summary>
	/// Height of one slot row, taken from the cursor sprite's height once the sprite is created.
	/// </summary>
	private float CURSOR_HEIGHT;
	private int chosenSlotNo;
	private int noOfSlots;
	private bool flagInputActive;
		
	/// <summary>
	/// Battlefield input is turned off while the panel is shown. Slot info is reread on every call,
	/// so labels reflect the latest saves.
	/// </summary>
	public void Show(SystemRegistry reg, byte modeLoadOrSave, GUICallbackDelegate callbackFunction)
	{
		mode = modeLoadOrSave;
		FlagInputActive = true;

		mReg = reg;
		mReg.game.isBattlefieldInputActive = false;
		gameSaveInfo = mReg.pm.ReadSlotInfo();
		MouseController.Reset();

		callInputHandler = callbackFunction;
		if (!flagInitialized)
		{
			flagInitialized = true;
			CreateEntries();
		}
		InitEntries();
		gameObject.SetActive(true);
	}
	
	public bool FlagInputActive
	{
		set
		{
			flagInputActive = value;
		}
		get
		{
			return flagInputActive;
		}
	}

	private void CreateEntries()
	{		
		background = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "bg.png");
		background.transform.parent = gameObject.transform;
		background.SetPosition(0.0f, 0.0f, 0.0f);
		background.name = "Background";

		btnCancel = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png", 1.0f);
		btnCancel.SetText("Cancel");
		btnCancel.transform.parent = gameObject.transform;
		btnCancel.SetPosition(0.719f, 0.8805f, -1.0f);
		btnCancel.name = "Button Cancel";
		
		btnBackupRestore = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png", 1.0f);
		btnBackupRestore.SetText("Backup");
		btnBackupRestore.transform.parent = gameObject.transform;
		btnBackupRestore.SetPosition(btnBackupRestore.GetCenterX(), 0.8805f, -1.0f);
		btnBackupRestore.name = "Button Backup Restore";

		btnLink = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png", 1.0f);
		btnLink.SetText("Link");
		btnLink.transform.parent = gameObject.transform;
		btnLink.SetPosition(0.0f, 0.8805f, -1.0f);
		btnLink.name = "Button Link";
		
		fontHeader = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.1f);
		fontHeader.transform.parent = gameObject.transform;
		fontHeader.SetColorMaterial(GameConfiguration.COLOR_GREEN);
		
		cursor = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "scrollcursorbroad.png");
		cursor.transform.parent = gameObject.transform;
		cursor.name = "Cursor";

		CURSOR_HEIGHT = cursor.GetHeightInScreenSpace();
		// Six slot rows are always built. Save mode hides the last row.
		fontSlotSprite = new ScreenSprite[6];
		fontSlotScen = new FontBasic[6];
		fontSlotInfo = new FontBasic[6];
		
		for (int i = 0; i < 6; i++)
		{
			fontSlotSprite[i] = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1, 1, "load.png", 0.58f);
			fontSlotSprite[i].transform.parent = gameObject.transform;
			
			fontSlotInfo[i] = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 0.9f);
			fontSlotInfo[i].transform.parent = gameObject.transform;
			fontSlotInfo[i].SetColorMaterial(GameConfiguration.COLOR_TEXT);
			
			fontSlotScen[i] = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 0.9f);
			fontSlotScen[i].transform.parent = gameObject.transform;
		}
	}

	/// <summary>
	/// Save mode shows five slots and blanks the sixth row's text and icon. Load mode shows six and
	/// turns on the GameSaveInfo.SLOT_AUTOSAVE icon again. The cursor starts on the last saved slot
	/// when loading, or on the campaign's oldest slot when saving.
	/// </summary>
	private void InitEntries()
	{
		string header;
		if (mode == MODE_SAVE)
		{
			header = "Save game";
			noOfSlots = 5;
			fontSlotInfo[noOfSlots].SetText(string.Empty);
			fontSlotScen[noOfSlots].SetText(string.Empty);
			fontSlotSprite[noOfSlots].SetActive(false);
			btnBackupRestore.SetText("Backup");
		}
		else
		{
			header = "Load game";
			noOfSlots = 6;
			fontSlotSprite[GameSaveInfo.SLOT_AUTOSAVE].SetActive(true);
			btnBackupRestore.SetText("Restore");
		}        
		cursorX = cursor.GetCenterX();
		if (mode == MODE_LOAD)
		{
			chosenSlotNo = gameSaveInfo.GetLastSavedSlotNo();
		}
		else
		{
			chosenSlotNo = gameSaveInfo.GetOldestSlotNo(mReg.sm.GetCampaignRecord().GetName());
		}
		SetCursorPosition(chosenSlotNo);
		
		float YPOS = background.GetY() + 0.12f;		
		float YPOS2 = background.GetY() + 0.1f;
		for (int i = 0; i < noOfSlots; i++)
		{
			string slotText = gameSaveInfo.GetSlotLabel(i);
			string slotText2 = string.Empty;
			float yPos = YPOS;
			// A label holding '@' is shown on two lines, split into the first two parts. For
			// example, "A@B" shows "A" with "B" 0.04 below it, and the pair is moved up to the 0.1
			// offset.
			if (slotText.Contains("@"))
			{
				string[] splitted = slotText.Split('@');
				slotText = splitted[0];
				slotText2 = splitted[1];
				yPos = YPOS2;
			}
			fontSlotInfo[i].SetText(slotText);
			fontSlotScen[i].SetText(slotText2);
			fontSlotInfo[i].SetPosition(0.25f, yPos + i * CURSOR_HEIGHT, -2.0f);
			fontSlotScen[i].SetPosition(0.25f, yPos + i * CURSOR_HEIGHT + 0.04f, -2.0f);
			fontSlotSprite[i].SetPosition(0.11f, YPOS + i * CURSOR_HEIGHT - 0.027f, -2.0f);
			if (mode == MODE_LOAD)
			{
				fontSlotSprite[i].ChangeMaterial(mReg.factory.GetMaterial("load.png"));
			}
			else
			{
				fontSlotSprite[i].ChangeMaterial(mReg.factory.GetMaterial("save.png"));
			}
		}
		fontHeader.SetText(header);
		fontHeader.SetPosition(fontHeader.GetCenterX(), background.GetY() + 0.015f, -2.0f);
	}
	
	/// <summary>
	/// Places the cursor with the same row mapping that DetermineTappedSlot reverses, and records
	/// the slot as chosen.
	/// </summary>
	private void SetCursorPosition(int slotNo)
	{
		float yPos = CURSOR_START_POS + slotNo * CURSOR_HEIGHT;
		cursor.SetPosition(cursorX, yPos, -1.8f);
		chosenSlotNo = slotNo;
	}
	
	/// <summary>
	/// Converts the mouse to normalized coordinates with y measured from the top, then maps y to a
	/// row. For example, with a row height of 0.12, yMouse 0.31 gives (0.31 - 0.07) / 0.12 = 2, so
	/// slot 2. Taps outside the background's width, above the first row or past the last slot
	/// return -1.
	/// </summary>
	private int DetermineTappedSlot(Vector3 mousePosition)
	{
		float xMouse = mousePosition.x / Screen.width;
		float yMouse = (Screen.height - mousePosition.y) / Screen.height;
		
		if (xMouse < background.GetX() || xMouse > background.GetX() + background.GetWidthInScreenSpace())
		{
			return -1;
		}
		
		if (yMouse < CURSOR_START_POS)
		{
			return -1;
		}
		
		int res = (int)((yMouse - CURSOR_START_POS) / CURSOR_HEIGHT);
		if (res >= noOfSlots)
		{
			return -1;
		}
		return res;
	}

	public void CallbackLinkSuccessful()
	{
		mReg.game.DisplayIAPMessage("Dropbox linked successfully.", 2.0f);
		FlagInputActive = true;
	}
	
	public void CallbackLinkFailed()
	{
		mReg.game.DisplayIAPMessage("Dropbox link failed.", 2.0f);
		FlagInputActive = true;
	}
	
	public void Refresh()
	{
	}
		
	public void CallbackSynchronizePullComplete() 
	{	
	}
			
	private void Update()
	{	
		if (!FlagInputActive)
		{
			return;
		}
		if (MouseController.IsButtonReleased())
		{
			int tappedSlot = DetermineTappedSlot(Input.mousePosition);
			// A tap on the slot already under the cursor acts on it. A tap on another valid slot
			// only moves the cursor.
			if (tappedSlot == chosenSlotNo)
			{
				DoAction();
			}
			else
			{
				if (tappedSlot >= 0)
				{
					SetCursorPosition(tappedSlot);
				}
			}
			if (btnCancel.HitTest(Input.mousePosition))
			{
				ReturnResult(-1);
			}
			if (btnBackupRestore.IsActive() && btnBackupRestore.HitTest(Input.mousePosition))
			{
				if (mode == MODE_SAVE)
				{
					Backup();
				}
				else
				{
					Restore();
				}
			}
			if (btnLink.IsActive() && btnLink.HitTest(Input.mousePosition))
			{
				Link();
			}
		}
	}
	
	/// <summary>
	/// Loading from an empty slot does nothing. Saving over an occupied slot asks first, naming the
	/// label up to its first comma with '@' shown as " - ". An empty slot is saved directly.
	/// </summary>
	private void DoAction()
	{
		if (mode == MODE_LOAD)
		{
			if (gameSaveInfo.IsSlotLabelEmpty(chosenSlotNo))
			{
				return;
			}
			FlagInputActive = false;
			mReg.game.dlgYesNo.Show(mReg, "Load Game", "You will lose the recent game progess. Do you really want to continue?", CallbackLoadGame);
		}
		if (mode == MODE_SAVE)
		{
			if (!gameSaveInfo.IsSlotLabelEmpty(chosenSlotNo))
			{
				string[] str = gameSaveInfo.GetSlotLabel(chosenSlotNo).Split(','); 
				FlagInputActive = false;
				mReg.game.dlgYesNo.Show(mReg, "Save game", "Overwrite game slot " + str[0].Replace("@", " - ") + "?", CallbackSaveGame);
			}
			else
			{
				CallbackSaveGame(DlgYesNo.YES);
			}
		}
	}
	
	/// <summary>
	/// When the app is already linked, this skips the explanation and links straight away. Input
	/// stays off until CallbackLinkSuccessful or CallbackLinkFailed turns it back on.
	/// </summary>
	private void Link()
	{
		FlagInputActive = false;
		if (mReg.myCloud.IsLinked())
		{				
			CallbackLinkApp(DlgYesNo.YES);
		} 
		else
		{
			mReg.game.dlgYesNo.Show(mReg, string.Empty, "The game has to be linked to your " + mReg.myCloud.GetCloudName() + " account first. This has to be done only once." +
				"^^As soon as you have signed in, you have to navigate back to the game without restarting it.^This can be done via task manager or 'recent apps', but might not work on some older devices.", CallbackLinkApp);
		}
	}
	
	public void CallbackLinkApp(int choice)
	{
		if (choice == DlgYesNo.YES)
		{
			mReg.myCloud.Link();
		}
		else
		{
			FlagInputActive = true;
		}
	}
	
	/// <summary>
	/// Without a link, Backup starts the linking flow instead.
	/// </summary>
	private void Backup()
	{		
		if (!mReg.myCloud.IsLinked())
		{
			Link();
			return;
		}
		FlagInputActive = false;
		mReg.game.dlgYesNo.Show(mReg, "Backup", "ALL game saves in the Dropbox respository will be replaced with these ones.^^Do you really want to proceed?", CallbackBackupConfirmation);
	}
	
	/// <summary>
	/// Input comes back right away, while the coroutine reports the backup result after the wait.
	/// </summary>
	private void CallbackBackupConfirmation(int result)
	{
		if (result == DlgYesNo.YES)
		{
			mReg.game.DisplayIAPMessage("Just a moment please...", 6.0f);
			mReg.myCloud.Backup();
			StartCoroutine(CallbackBackupAftermath());
		}
		FlagInputActive = true;
	}

	private IEnumerator CallbackBackupAftermath()
	{
		yield return new WaitForSeconds(5.8f);
		if (mReg.myCloud.IsBackupError())
		{
			mReg.game.DisplayIAPMessage("Backup to Dropbox failed!", 3.0f);
		}
		else
		{
			mReg.game.DisplayIAPMessage("Backup complete.", 2.0f);
		}
	}
	
	private void Restore()
	{		
		if (!mReg.myCloud.IsLinked())
		{
			Link();
			return;
		}
		FlagInputActive = false;
		// If there is no local "Info" file in the persistent data path, the confirmation is
		// skipped and the restore starts.
		if (!File.Exists(Application.persistentDataPath + "/Info"))
		{
			CallbackRestoreConfirmation(DlgYesNo.YES);
		}
		else
		{
			mReg.game.dlgYesNo.Show(mReg, "Restore", "ALL local game saves will be deleted, if any game save is found in the Dropbox repository." +
				"^^Do you really want to proceed?", CallbackRestoreConfirmation);
		}
	}
	
	/// <summary>
	/// The coroutine starts before the restore call. After its wait it rereads the slot info and
	/// rebuilds the rows. The 6 second message covers that 5.8 second wait.
	/// </summary>
	private void CallbackRestoreConfirmation(int result)
	{
		if (result == DlgYesNo.YES)
		{
			mReg.game.DisplayIAPMessage("Just a moment please...", 6.0f);
			StartCoroutine(CallbackRestore());
			mReg.myCloud.Restore();
		}
		else
		{
			FlagInputActive = true;
		}
	}
	
	private IEnumerator CallbackRestore()
	{
		yield return new WaitForSeconds(5.8f);
		gameSaveInfo = mReg.pm.ReadSlotInfo();
		InitEntries();
		FlagInputActive = true;
	}
							
	/// <summary>
	/// Confirming returns the chosen slot number to the caller, which performs the load.
	/// </summary>
	public void CallbackLoadGame(int choice)
	{
		if (choice == DlgYesNo.YES)
		{
			ReturnResult(chosenSlotNo);
		}
		FlagInputActive = true;
	}

	public void CallbackSaveGame(int choice)
	{
		if (choice == DlgYesNo.YES)
		{
			ReturnResult(chosenSlotNo);
		}
		FlagInputActive = true;
	}

	private void ReturnResult(int result)
	{
		gameObject.SetActive(false);
		callInputHandler(result);
	}
	
	public void SetActive(bool flag)
	{
		gameObject.SetActive(flag);
	}
}

/*
 * Runs a seven-entry options menu whose buttons cycle the values held in GameOptions. Show picks a
 * vertical start depending on whether it was opened from the battlefield, builds the buttons once,
 * refreshes their labels and positions, and stores the callback. Update turns a mouse release over
 * a button into ChangeOption, which changes one setting and redraws every label. A release that
 * the game reports through IsRightButtonPressed hides the panel and reports a result code to the
 * callback.
 */
using UnityEngine;

public class PanelOptions : MonoBehaviour {

	protected const string IMG_MENU_BUTTON =			"menu_btn.png";
	protected const string IMG_MENU_BUTTON_EMPTY =		"menu_btn2.png";
	protected const string IMG_MENU_ICON_DEFAULT =		"menu_icon.png";
	/// <summary>
	/// Result code sent to the callback when the panel closes after being opened from the
	/// battlefield; closing from elsewhere sends 0.
	/// </summary>
	public const int COMING_FROM_BTN_CLOSE = 1;
	
	protected Button[] button;
	protected ScreenSprite[] icon;
	protected FontBasic[] text;
	/// <summary>
	/// Parallel lists filled by AddMenuItem; index i in both describes button i.
	/// </summary>
	protected FlexList iconList = new FlexList();
	protected FlexList textList = new FlexList();
	protected GUICallbackDelegate callInputHandler;
	
	protected SystemRegistry mReg;
	protected bool flagInitialized;
	
	protected float startPosY;
	protected float buttonDistanceY;
	
	private bool flagCalledFromBattlefield;
	private Button btnClose;
	
	protected void AddMenuItems()
	{
		// Vertical step between rows; from the main menu row 6 sits at 0.17 + 0.102 * 6 = 0.782.
		buttonDistanceY = 0.102f;
		
		// The order fixes each entry's index, which InitMenuItems and ChangeOption address by
		// number 0 to 6.
		AddMenuItem(IMG_MENU_ICON_DEFAULT, "option 1");
		AddMenuItem(IMG_MENU_ICON_DEFAULT, "option 2");
		AddMenuItem(IMG_MENU_ICON_DEFAULT, "option 3");
		AddMenuItem(IMG_MENU_ICON_DEFAULT, "option 4");
		AddMenuItem(IMG_MENU_ICON_DEFAULT, "option 5");
		AddMenuItem(IMG_MENU_ICON_DEFAULT, "option 6");
		AddMenuItem(IMG_MENU_ICON_DEFAULT, "option 7");
	}
	
	protected void AddMenuItem(string iconFilename, string text)
	{
		iconList.Add(iconFilename);
		textList.Add(text);
	}
	
	public void Show(SystemRegistry reg, GUICallbackDelegate callbackFunction, bool _flagCalledFromBattlefield)
	{
		mReg = reg;
		flagCalledFromBattlefield = _flagCalledFromBattlefield;
		if (flagCalledFromBattlefield)
		{
			startPosY = 0.02f;
		}
		else
		{
			startPosY = 0.17f;
		}
		
		if (!flagInitialized) 
		{
			CreateMenuItems();
			flagInitialized = true;
		}
		InitMenuItems();
		gameObject.SetActive(true);
		MouseController.Reset();
		
		// The callback is set after the menu is shown, but it is read only in Update, on a later
		// frame.
		callInputHandler = callbackFunction;
	}
	
	protected void CreateMenuItems()
	{
		// This button is not part of the button array, so the loop in Update never tests it.
		btnClose = mReg.factory.CreateButton(
			mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png", 1
			);
		btnClose.SetText("Close");
		btnClose.transform.parent = gameObject.transform;
		btnClose.SetPosition(0.719f, 0.8805f, -1.0f);
		btnClose.name = "Button Close";
		
		AddMenuItems();
		
		// Array sizes follow however many entries AddMenuItems added.
		int count = textList.Count;
		button = new Button[count];
		icon = new ScreenSprite[count];
		text = new FontBasic[count];
		
		for (int i = 0; i < count; i++)
		{
			button[i] = 
				mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), IMG_MENU_BUTTON, 1);
			icon[i] = 
				mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), (string)iconList[i]);
			text[i] = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera, 1);

			button[i].name = "Button " + i;
			icon[i].name = "Icon " + i;
			text[i].name = "Text " + i;
			icon[i].Init(mReg, mReg.game.orthoCamera);
			text[i].Init(mReg, mReg.game.orthoCamera);
			text[i].SetText((string)textList[i]);

			button[i].transform.parent = gameObject.transform;
			icon[i].transform.parent = gameObject.transform;
			text[i].transform.parent = gameObject.transform;
		}
	}
	
	private void InitMenuItems()
	{
		// Music volume.
		text[0].SetText("Music - " + (GameOptions.musicVol == 0 ? "Off" : GameOptions.musicVol + "%"));
		
		// Sound.
		text[1].SetText("Sound - " + (GameOptions.flagSound ? "On" : "Off"));
		
		text[2].SetText(
			"Difficulty - " + GameOptions.GetDifficulty()
			);
		
		text[3].SetText("Minimum Spawn - " + GameOptions.spawnProbabilityMin + "%");
		
		text[4].SetText("Perma Knockout - " + (GameOptions.flagPermaKnockout ? "On" : "Off"));
		
		string zoom = null;
		// The cast drops any fraction; 3 and any value outside 1, 2, 4 and 5 show as "3 Default".
		switch ((int)GameOptions.zoomSensitivity)
		{
		case 1: zoom = "1 Slowest"; break;
		case 2: zoom = "2 Slower"; break;
		case 4: zoom = "4 Faster"; break;
		case 5: zoom = "5 Fastest"; break;
		default: zoom = "3 Default"; break;
		}
		
		text[5].SetText("Pinch Zoom - " + zoom);
		// On Android, outside the battlefield, slot 5 becomes an import entry, matching the branch
		// in ChangeOption.
		if (Application.platform == RuntimePlatform.Android && !flagCalledFromBattlefield)
		{
			text[5].SetText("Import old game saves");
		}
		
		text[6].SetText("Blocking buddies - " + (
			GameOptions.flagBlockingBuddies ? "On" : "Off"));
		
		
		int count = textList.Count;
		for (int i = 0; i < count; i++)
		{
			float posX = button[i].GetCenterX();
			float posY = startPosY + buttonDistanceY * i;
			button[i].SetPosition(posX, posY, 0);
			// Icon and text are centred vertically in the button by half the height difference,
			// and drawn at -0.5 so they sit in front of the button at 0.
			icon[i].SetPosition(
				posX + 0.02f, posY + (button[i].GetHeightInScreenSpace() - icon[i].GetHeightInScreenSpace()) / 2.0f, -0.5f
				);
			text[i].SetPosition(
				posX + 0.14f, posY + (button[i].GetHeightInScreenSpace() - text[i].GetHeightInScreenSpace()) / 2.0f, -0.5f
				);
		}
	}
	
	void Update() 
	{
		if (MouseController.IsButtonReleased())
		{
			// Buttons are checked in order and the first active hit wins; inactive buttons are
			// skipped.
			for (int i = 0; i < button.Length; i++)
			{
				if (button[i].gameObject.activeInHierarchy && button[i].HitTest(Input.mousePosition))
				{
					ChangeOption(i);
					return;
				}
			}
			
			if (mReg.game.IsRightButtonPressed(Input.mousePosition))
			{
				if (flagCalledFromBattlefield)
				{
					ReturnResult(COMING_FROM_BTN_CLOSE);
				}
				else
				{
					ReturnResult(0);
				}
				return;
			}
		}
	}
	
	protected void ChangeOption(int index)
	{
		switch(index)
		{
			// Music
			case 0:	
				// Cycles 0, 10, ..., 100; 100 + 10 = 110 wraps to 0 and stops the music.
				GameOptions.musicVol += 10; 
				if (GameOptions.musicVol > 100) GameOptions.musicVol = 0;
				if (GameOptions.musicVol == 0) 
				{
					mReg.mgrSound.StopGameMusic();	
				}
				else if (GameOptions.musicVol == 10) 
				{
					mReg.mgrSound.SetVolumeMusic(GameOptions.musicVol);
					mReg.mgrSound.PlayGameMusic();
				}
				else 
				{
					mReg.mgrSound.SetVolumeMusic(GameOptions.musicVol);
				}
			break;
			
			// Sound
			case 1:	
				GameOptions.flagSound = !GameOptions.flagSound;
			break;
			
			case 2:
				// Cycles -2, -1, 0, 1, 2, then back to -2.
				if (GameOptions.difficulty < 2) 
				{
					GameOptions.difficulty++;
				}
				else 
				{
					GameOptions.difficulty = -2;
				}
			break;
			
			case 3:
				GameOptions.spawnProbabilityMin += 10; 
				// Cycles 0 to 100 in steps of 10, wrapping past 100 back to 0.
				if (GameOptions.spawnProbabilityMin > 100) GameOptions.spawnProbabilityMin = 0;
			break;

			case 4:
				GameOptions.flagPermaKnockout = !GameOptions.flagPermaKnockout;
			break;
			
			case 5:
				if (Application.platform == RuntimePlatform.Android && !flagCalledFromBattlefield) 
				{
					// The panel is hidden without calling the callback; the import panel takes
					// over.
					gameObject.SetActive(false);
					mReg.game.ShowPanelImport();
				}
				else
				{
					// Cycles 1 to 5; from 5 or higher it wraps to 1.
					if (GameOptions.zoomSensitivity < 5.0f) 
					{
						GameOptions.zoomSensitivity += 1.0f;
					}
					else 
					{
						GameOptions.zoomSensitivity = 1;					
					}
				}
			break;
			
			case 6:
				GameOptions.flagBlockingBuddies = !GameOptions.flagBlockingBuddies;
			break;
		}
		
		// Every label is rebuilt after any change, so the edited setting shows at once.
		InitMenuItems();
	}
		
	/// <summary>
	/// The panel is hidden before the callback runs.
	/// </summary>
	private void ReturnResult(int result)
	{
		gameObject.SetActive(false);
		callInputHandler(result);
	}
}

/*
 * Drives the info panel under the battlefield in three modes that exclude each other: a running
 * conversation, the text of a special move, and by default the data of the character under the
 * cursor. Update checks them in this order and acts only on the first one active, so a
 * conversation blocks cursor tracking, and shown special move text blocks it until EnforceUpdate
 * hides it. Two tab sprites share one position and one is active at a time; the character fonts
 * are children of the character tab and appear and disappear with it.
 */
using UnityEngine;

/// <summary>
/// The information panel below the battlefield. It shows the character under the cursor,
/// the special move in use and the story dialogues of the scenarios.
/// </summary>
public class PanelQuickInfo : MonoBehaviour
{
	private const float POS_Y = 0.725f;
	private const float COL_1 = 0.03f;
	private const float COL_2 = 0.55f;
	private const float TEXT_WIDTH = 0.94f;

	public ScreenSprite tabChar;
	public ScreenSprite tabNonChar;
	public FontBasic fontSPMText;

	private FontBasic fontName;
	private FontBasic fontClass;
	private FontBasic fontHP;
	private FontBasic fontSP;
	private FontBasic fontSpeaker;
	private FontBasic fontDialog;

	private SystemRegistry mReg;
	private bool flagInitialized;
	private bool flagUpdateRequired;
	/// <summary>
	/// Starts at (0, 0), but the first update is forced anyway by flagUpdateRequired, which Init
	/// sets.
	/// </summary>
	private Coord lastCursorCoord = new Coord();

	// the running dialogue: rows of speaker and text
	private string[,] conversation;
	private int conversationIndex;

	public void Init(SystemRegistry reg)
	{
		mReg = reg;

		tabNonChar = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "quickinfo_nonchar.png");
		tabNonChar.transform.parent = gameObject.transform;
		tabNonChar.SetPosition(0.0f, POS_Y, -0.5f);
		tabNonChar.name = "Tab Non Char";

		tabChar = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "quickinfo_char.png");
		tabChar.transform.parent = gameObject.transform;
		tabChar.SetPosition(0.0f, POS_Y, -0.5f);
		tabChar.name = "Tab Char";

		// Name, class, HP and SP fonts are parented to the character tab, so toggling that tab
		// shows or hides all of them at once.
		fontName = CreateFont(tabChar.gameObject, 1.0f, GameConfiguration.COLOR_WHITE);
		fontName.SetPosition(COL_1, POS_Y + 0.015f, -1.0f);
		fontClass = CreateFont(tabChar.gameObject, 0.9f, GameConfiguration.COLOR_TEXT);
		fontClass.SetPosition(COL_1, POS_Y + 0.06f, -1.0f);
		fontHP = CreateFont(tabChar.gameObject, 1.0f, GameConfiguration.COLOR_TEXT);
		fontHP.SetPosition(COL_2, POS_Y + 0.015f, -1.0f);
		fontSP = CreateFont(tabChar.gameObject, 1.0f, GameConfiguration.COLOR_TEXT);
		fontSP.SetPosition(COL_2, POS_Y + 0.06f, -1.0f);

		// Special move and dialogue fonts hang on the panel itself, so they stay visible while the
		// non-character tab is shown.
		fontSPMText = CreateFont(gameObject, 0.9f, GameConfiguration.COLOR_TEXT);
		fontSPMText.SetPosition(COL_1, POS_Y + 0.015f, -1.0f);
		fontSPMText.name = "SPM Text";

		fontSpeaker = CreateFont(gameObject, 1.0f, GameConfiguration.COLOR_GREEN);
		fontSpeaker.SetPosition(COL_1, POS_Y + 0.015f, -1.0f);
		fontDialog = CreateFont(gameObject, 0.9f, GameConfiguration.COLOR_TEXT);
		fontDialog.SetPosition(COL_1, POS_Y + 0.055f, -1.0f);

		tabChar.SetActive(false);
		fontSPMText.SetActive(false);
		fontSpeaker.SetActive(false);
		fontDialog.SetActive(false);

		flagInitialized = true;
		// Makes the first Update fill the panel from the cursor position.
		flagUpdateRequired = true;
	}

	private FontBasic CreateFont(GameObject parent, float scale, int colorMaterial)
	{
		FontBasic font = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), scale);
		font.transform.parent = parent.transform;
		font.SetColorMaterial(colorMaterial);
		return font;
	}

	// shows the character, or the empty tab if there is none
	public void UpdateChar(Char chr)
	{
		if (chr == null)
		{
			tabChar.SetActive(false);
			tabNonChar.SetActive(true);
			return;
		}
		fontName.SetText(chr.GetFirstName());
		fontClass.SetText(chr.GetClassName() + "  Lv." + chr.GetLvl());
		fontHP.SetText("HP " + chr.GetHP() + "/" + chr.GetHPMax());
		fontSP.SetText("SP " + chr.GetSP() + "/" + chr.GetSPMax());
		tabChar.SetActive(true);
		tabNonChar.SetActive(false);
	}

	// shows the special move the action character is about to use
	public void SetSPMInfo()
	{
		// Without a special move in use, the panel is left as it is.
		SPM spm = mReg.ce.GetActionChar().GetSPMUsed();
		if (spm == null)
		{
			return;
		}
		tabChar.SetActive(false);
		tabNonChar.SetActive(true);
		fontSPMText.SetText(spm.GetName() + " (" + spm.GetSP() + " SP)^" + spm.GetDescription(), TEXT_WIDTH, 0.0f);
		fontSPMText.SetActive(true);
	}

	// rereads the character under the cursor in the next update
	public void EnforceUpdate()
	{
		// Hiding this text is what lets Update resume following the cursor.
		fontSPMText.SetActive(false);
		flagUpdateRequired = true;
	}

	public void SetActive(bool flag)
	{
		gameObject.SetActive(flag);
	}

	// starts a conversation; each row holds the speaker and the text
	public void StartDialog(string[,] conv)
	{
		// A null or empty conversation is ignored and the panel keeps its current mode.
		if (conv == null || conv.GetLength(0) == 0)
		{
			return;
		}
		conversation = conv;
		conversationIndex = 0;
		tabChar.SetActive(false);
		tabNonChar.SetActive(true);
		fontSPMText.SetActive(false);
		fontSpeaker.SetActive(true);
		fontDialog.SetActive(true);
		ShowDialogLine();
		MouseController.Reset();
	}

	private void ShowDialogLine()
	{
		fontSpeaker.SetText(conversation[conversationIndex, 0]);
		fontDialog.SetText(conversation[conversationIndex, 1], TEXT_WIDTH, 0.0f);
	}

	// the game stays busy while a conversation is running
	public bool IsBusy()
	{
		return conversation != null;
	}

	private void Update()
	{
		if (!flagInitialized)
		{
			return;
		}
		if (conversation != null)
		{
			// A line advances only on a release over the non-character tab; after the last row the
			// conversation ends and a fresh cursor read is requested.
			if (MouseController.IsButtonReleased() && tabNonChar.HitTest(Input.mousePosition))
			{
				conversationIndex++;
				if (conversationIndex < conversation.GetLength(0))
				{
					ShowDialogLine();
				}
				else
				{
					conversation = null;
					fontSpeaker.SetActive(false);
					fontDialog.SetActive(false);
					flagUpdateRequired = true;
				}
			}
			return;
		}
		// While special move text is shown, the character under the cursor is not redrawn.
		if (fontSPMText.gameObject.activeInHierarchy)
		{
			return;
		}
		// Rereads only when forced or when the cursor has moved to another tile since the last
		// read.
		if (flagUpdateRequired || !lastCursorCoord.Equals(mReg.cursor.GetXY()))
		{
			flagUpdateRequired = false;
			lastCursorCoord.Set(mReg.cursor.GetX(), mReg.cursor.GetY());
			UpdateChar(mReg.charList.Get(mReg.cursor.GetXY()));
		}
	}
}

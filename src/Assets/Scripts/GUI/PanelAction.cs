/*
 * Shows a column of six slots for the acting character's turn. Slot 0 is the fixed "Stay" entry,
 * and the remaining slots list the character's usable, non-passive spells in ascending level
 * order. Show builds the widgets once, refills them from the character on every call, and then
 * activates the panel. Update turns a released click into a slot index, or -1 for a right-button
 * press. ReturnResult checks the chosen spell against the acting character's SP, then hides the
 * panel and calls the stored callback. spmAvailableList keeps the listed spells in slot order, so
 * slot i maps to entry i-1.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This class displays the action panel. It contains a "Stay" entry
/// followed by the spells the character can currently use.
/// </summary>
public class PanelAction : MonoBehaviour
{
	protected const string IMG_MENU_BUTTON = "menu_btn.png";
	protected const string IMG_MENU_BUTTON_EMPTY = "menu_btn2.png";
	public const int ACTION_END_TURN = 0;

	private Button[] button;
	private ScreenSprite[] icon;
	private FontBasic[] text;

	private GUICallbackDelegate callInputHandler;
	private SystemRegistry mReg;
	
	private bool flagMenuInitialized = false;
	private FlexList spmAvailableList;

	protected float startPosY = 0.02f;
	protected float buttonDistanceY = 0.115f;

	/// <summary>
	/// mReg must be assigned before InitOneTime, because InitOneTime creates every widget through
	/// mReg.factory.
	/// </summary>
	public void Show(SystemRegistry reg, Char chr, GUICallbackDelegate callbackFunction)
	{ mReg = reg;

		if (!flagMenuInitialized)
		{
			InitOneTime();
			flagMenuInitialized = true;
		}

		AdjustGUI(chr);
		gameObject.SetActive(true);
		MouseController.Reset();
		callInputHandler = callbackFunction;
	}
	
	private void InitOneTime()
	{
		// Six slots give one "Stay" entry plus room for at most five spells.
		int NO_OF_MENU_ITEMS = 6;
		button = new Button[NO_OF_MENU_ITEMS];
		icon = new ScreenSprite[NO_OF_MENU_ITEMS];
		text = new FontBasic[NO_OF_MENU_ITEMS];
		
		for (int i = 0; i < NO_OF_MENU_ITEMS; i++)
		{
			button[i] = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), IMG_MENU_BUTTON);
			icon[i] = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "ac1.png");
			text[i] = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera, 1.0f);

			button[i].name = "Button " + i;
			icon[i].name = "Icon " + i;
			text[i].name = "Text " + i;

			icon[i].Init(mReg, mReg.game.orthoCamera);
			text[i].Init(mReg, mReg.game.orthoCamera);

			if (i == 0)
				 text[i].SetText("Stay");
			else text[i].SetText(string.Empty);

			button[i].transform.parent = gameObject.transform;
			icon[i].transform.parent = gameObject.transform;
			text[i].transform.parent = gameObject.transform;

			float posX = button[i].GetCenterX();
			// Slots stack downward from startPosY. For example, slot 2 sits at 0.02 + 0.115 * 2 =
			// 0.25.
			float posY = startPosY + buttonDistanceY * i;

			button[i].SetPosition(posX, posY, 0.0f);
			// Centres the icon vertically inside the button and indents it by 0.02. A z of -0.5
			// places it in front of the button, which sits at z 0.
			icon[i].SetPosition(posX + 0.02f, posY + (button[i].GetHeightInScreenSpace() - icon[i].GetHeightInScreenSpace()) / 2.0f, -0.5f);
			text[i].SetPosition(posX + 0.14f, posY + (button[i].GetHeightInScreenSpace() - text[i].GetHeightInScreenSpace()) / 2.0f, -0.5f);
		}
	}
	
	private void AdjustGUI(Char chr)
	{	spmAvailableList = new FlexList();
		// Sorts the character's own list in place, so the level order persists after this call.
		chr.GetSPMMiniList().SortLvAsc();
		
		IEnumerator Enumerator = chr.GetSPMMiniList().GetEnumerator();
		int itemIndex = 1;
		
		// itemIndex starts at 1 because slot 0 is "Stay". Usable spells beyond the fifth are not
		// shown.
		while (itemIndex < button.Length && Enumerator.MoveNext())
		{	SPMMini spmMini = (SPMMini) Enumerator.Current;
			SPM spm = spmMini.GetSPM();
						
			// Spells above the character's level, and passive skills, take no slot.
			if (chr.GetLvl() >= spmMini.reqLvl && !spm.IsPassiveSkill())
			{
				button  [itemIndex].ChangeMaterial(mReg.factory.GetMaterial(IMG_MENU_BUTTON));
				// Shows the spell cost against the character's current SP, for example "Heal
				// 5/12".
				text[itemIndex].SetText(spm.GetName() + "  " + spm.GetSP() + "/" + chr.GetSP() + "");
				
				// Foe-targeted spells get ac3. Every other target type gets ac2.
				if (spm.GetTargetType() == SPM.TARGET_TYPE_FOE) {
					icon[itemIndex].ChangeMaterial(mReg.factory.GetMaterial ("ac3.png"));	
				} else if (spm.GetTargetType() == SPM.TARGET_TYPE_FRIEND) {
					icon[itemIndex].ChangeMaterial(mReg.factory.GetMaterial ("ac2.png"));
				} else {
					icon[itemIndex].ChangeMaterial(mReg.factory.GetMaterial ("ac2.png"));
				}

				SetMenuItemColor(spm, itemIndex);
				itemIndex++;
				
				spmAvailableList.Add(spm);
			}
		}
		
		// Slots left after the last spell get the empty button image, the tt1 icon and no text.
		for (int i = itemIndex; i < button.Length; i++)
		{
			button[i].ChangeMaterial(mReg.factory.GetMaterial(IMG_MENU_BUTTON_EMPTY));
			icon[i].ChangeMaterial(mReg.factory.GetMaterial("tt1.png"));
			text[i].SetText(string.Empty);
		}
	}
	
	/// <summary>
	/// Greys the label when the spell costs more than the acting character from mReg.ce has in SP.
	/// Summon and ally-call spells are also greyed when the ally count has reached the pool's
	/// active limit. Greying only changes colour; ReturnResult re-checks the SP condition on its
	/// own.
	/// </summary>
	protected void SetMenuItemColor(SPM spm, int index)
	{	int colorIndex = GameConfiguration.COLOR_WHITE;
	
		if (spm.GetSP() > mReg.ce.GetActionChar().GetSP())		colorIndex = GameConfiguration.COLOR_GREY;
		else if (spm.GetId() == SPMType.ID_SUMMON || spm.GetId() == SPMType.ID_ALLY_CALL)		// Spell: Help || Summon
		{	if (mReg.charList.GetNoOfAllies() >= mReg.allyPool.GetMaxActiveFactionMembers())
				colorIndex = GameConfiguration.COLOR_GREY;
		}
		
		text[index].SetColorMaterial(colorIndex);
	}
	
	private void Update()
	{
		// Buttons are hit-tested in slot order, and the first hit ends the frame's handling.
		if (MouseController.IsButtonReleased())
		{
			for (int i = 0; i < button.Length; i++)
			{
				if (button[i].HitTest(Input.mousePosition))
				{
					ReturnResult(i);
					return;
			}	}
	
			// A right-button press is checked only when no slot was hit.
			if (mReg.game.IsRightButtonPressed(Input.mousePosition))
				ReturnResult(-1);
		}
	}
	
        private void ReturnResult(int result)
        {
            // Result 0 ("Stay") and -1 (cancel) skip spell handling and go straight to closing the
            // panel.
            if (result > 0)
            {
                // A click on an empty slot, such as slot 3 when two spells are listed, only plays
                // a click and leaves the panel open. Sound errors are swallowed.
                if (result > spmAvailableList.Count)
                {
                    try
                    {
                        mReg.mgrSound.PlaySound(GameConfiguration.SOUND_BTN_CLICK);
                    }
                    catch
                    {
                    }
                    
                    return;
                }

                SPM spm = (SPM)spmAvailableList[result - 1];

                // An unaffordable spell also just clicks, and the panel stays open.
                if (spm.GetSP() > mReg.ce.GetActionChar().GetSP())
                {
                    try
                    {
                        mReg.mgrSound.PlaySound(GameConfiguration.SOUND_BTN_CLICK);
                    }
                    catch
                    { }

                    return;
                }

                // Records the chosen spell on the acting character before the callback runs.
                mReg.ce.GetActionChar().SetSPMUsed(spm);
            }

            // The panel is hidden before the callback, so a handler that calls Show again leaves
            // it visible.
            gameObject.SetActive(false);
            callInputHandler(result);
        }
}

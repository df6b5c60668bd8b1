/*
 * Shows the ally pool as a scrolling list driven by mReg.game.scrollListCamera. Show sorts the
 * pool, creates or repositions a fixed set of reusable CharPoolEntry rows, and passes the item
 * count, row height and two callbacks to the scroll camera. The camera reports scrolling through
 * CallbackTopIndexChange and clicks through CallbackIndexClicked. A row acts only when the same
 * index is clicked twice in a row. In ally-call mode it sets mReg.action.allyCallName; in camp
 * scenarios it opens the character stats panel; otherwise it activates the character at the
 * cursor. ReturnResult hides the list and its camera before calling the stored callback.
 */
using UnityEngine;

/// <summary>
/// This class displays list of characters from the back-up pool.
/// </summary>
public class PanelCharPool : MonoBehaviour
{
	private FontBasic fontHeader;
	private FontBasic fontHeaderAppendix;	// Aggregate for sort info
	private FontBasic fontHeaderActiveInfo;
	
	private ScreenSprite background;
	private Button btnClose;
	private Button btnToggle;
	private Button btnInfo;

	private GUICallbackDelegate callInputHandler;
	private SystemRegistry mReg;

	private bool flagInitialized = false;
	private FlexList visibleListEntries;

	/// <summary>
	/// Pool size captured at Show. It bounds row filling, the scroll range and the header count.
	/// </summary>
	private int noOfListItems;
	/// <summary>
	/// True when the panel was opened to pick a character for the ally-call spell.
	/// </summary>
	private bool flagSPMAllyCall = false;
	
	private string strSortedBy;
	
	/// <summary>
	/// A value of -1 means nothing is selected yet. Comparing this with clickedIndex implements the
	/// two-click confirmation.
	/// </summary>
	private int previouslyClickedIndex;
	private int clickedIndex;
	
	public void Show(SystemRegistry reg, GUICallbackDelegate callbackFunction, bool flagSPMAllyCallUsage)
	{	mReg = reg;
		flagSPMAllyCall = flagSPMAllyCallUsage;

		// Sorting happens before the count is read and the rows are filled, so the rows show the
		// sorted order.
		strSortedBy = ApplyCurrentSortAlgorithm();
		noOfListItems = mReg.allyPool.GetSize();

		// The first Show creates the rows. Later calls reuse them, refilled from index 0.
		if (!flagInitialized)
		{
			CreateEntries();
			flagInitialized = true;
		}
		else InitEntries(0);
		
		gameObject.SetActive(true);
		reg.game.scrollListCamera.SetActive(true);
		
		reg.game.scrollListCamera.Init(reg, noOfListItems, CharPoolEntry.GetHeight(), CallbackTopIndexChange, CallbackIndexClicked);
		// The Info button stays hidden until a row is clicked.
		btnInfo.SetActive(false);
		MouseController.Reset();
		callInputHandler = callbackFunction;
		previouslyClickedIndex = -1;
		clickedIndex = -1;
		RefreshHeaderInfo();
	}
	
	private void CreateEntries()
	{
		fontHeaderActiveInfo = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>());
		fontHeaderActiveInfo.transform.parent = gameObject.transform;
		fontHeaderActiveInfo.SetColorMaterial(GameConfiguration.COLOR_BLUE);

		fontHeader = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>());
		fontHeader.transform.parent = gameObject.transform;
		fontHeader.SetColorMaterial(GameConfiguration.COLOR_WHITE);

		fontHeaderAppendix = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>());
		fontHeaderAppendix.transform.parent = gameObject.transform;
		fontHeaderAppendix.SetColorMaterial(GameConfiguration.COLOR_GREEN);

		background = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "bg.png");
		background.transform.parent = gameObject.transform;
		background.SetPosition(0.0f, 0.0f, 0.0f);
		background.name = "Background";
		
		btnClose = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png");
		btnClose.transform.parent = gameObject.transform;
		btnClose.SetText("Close");
		btnClose.SetPosition(0.719f, 0.8805f, -1.0f);
		btnClose.name = "Button Close";

		btnToggle = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png");
		btnToggle.transform.parent = gameObject.transform;
		btnToggle.SetText("Toggle");
		btnToggle.SetPosition(0.0f, 0.8805f, -1.0f);
		btnToggle.name = "Button Toggle";

		btnInfo = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png");
		btnInfo.transform.parent = gameObject.transform;
		btnInfo.SetText("Info");
		btnInfo.SetPosition(btnInfo.GetCenterX(), 0.8805f, -1.0f);
		btnInfo.name = "Button Info";

		// Creates enough rows to cover a screen height plus one. For example, a row height of
		// 0.125 gives ceil(8) + 1 = 9 rows.
		int noOfVisibleEntries = (int) Mathf.Ceil(1.0f / CharPoolEntry.GetHeight()) + 1;

		visibleListEntries = new FlexList();

		for (int i = 0; i < noOfVisibleEntries; i++)
		{
			CharPoolEntry entry = new CharPoolEntry(mReg, gameObject);
			
			// With an empty pool, rows get index -10 and no character. Rows beyond the pool size
			// get index -10 with the first pool character.
			if (noOfListItems == 0)
				entry.Init(-10, null);
			
			else if (i >= noOfListItems)		// Catch all
				entry.Init(-10, mReg.allyPool.GetChar(0));
			
			else entry.Init(i, mReg.allyPool.GetChar(i));
			
			visibleListEntries.Add(entry);
		}
	}
	
	private void InitEntries(int startIndex)
	{
		for (int i = visibleListEntries.Count, j = 0; j < i; j++)
		{	CharPoolEntry entry = (CharPoolEntry) visibleListEntries[j];
			
			// Rows past the end of the pool are moved to position -1.0.
			if (startIndex + j >= noOfListItems)
			{	entry.SetPosition(-1.0f);
			}
			else if (j >= noOfListItems)		// Catch all
			{	entry.SetPosition(-10.0f);
			}
			else
			{
				entry.Assign(mReg.allyPool.GetChar(startIndex + j), startIndex + j);
				// Each row is placed at its absolute list offset. For example, index 7 with a row
				// height of 0.125 sits at 0.875.
				entry.SetPosition((startIndex + j) * CharPoolEntry.GetHeight());
	}	}	}
	
	private void RefreshHeaderInfo()
	{
		// Camp scenarios show the gold total. Elsewhere the header shows allies on the field
		// against the pool's active limit.
		if (mReg.cmps.IsCampScenario(mReg.sm.GetScenId()))
		{
			fontHeaderActiveInfo.SetText("Gold: " + Char.GetGold());
			fontHeaderActiveInfo.SetPosition(fontHeaderActiveInfo.GetCenterX(), 0.02f, -1.0f);
			fontHeaderActiveInfo.SetColorMaterial(GameConfiguration.COLOR_TEXT);
		}
		else
		{
			fontHeaderActiveInfo.SetText("Battlefield: " + mReg.charList.GetNoOfAllies() + "/" + mReg.allyPool.GetMaxActiveFactionMembers());
			fontHeaderActiveInfo.SetPosition(fontHeaderActiveInfo.GetCenterX(), 0.02f, -1.0f);
			fontHeaderActiveInfo.SetColorMaterial(GameConfiguration.COLOR_BLUE);
		}

		// The plural "s" is added only above one, so a count of 3 gives "3 characters sorted by ".
		string msg = noOfListItems + " character";
		if (noOfListItems > 1) msg += "s";
		msg += " sorted by ";

		fontHeader.SetText(msg);
		fontHeaderAppendix.SetText(strSortedBy);

		// Centres the two fonts as a single line around 0.5. For example, widths 0.3 and 0.1 give
		// posX 0.3, and the appendix then starts at 0.6.
		float posX = 0.500f - (fontHeader.GetWidthInScreenSpace() + fontHeaderAppendix.GetWidthInScreenSpace()) / 2.0f;

		fontHeader.SetPosition(posX, 0.057f, -1.0f);
		fontHeaderAppendix.SetPosition(fontHeader.GetX() + fontHeader.GetWidthInScreenSpace(), 0.057f, -1.0f);
	}
	
	public void CallbackTopIndexChange(int newTopIndex)
	{	InitEntries(newTopIndex);
	}
	
	/// <summary>
	/// Any click outside camp scenarios reveals the Info button.
	/// </summary>
	public void CallbackIndexClicked(int _clickedIndex)
	{	clickedIndex = _clickedIndex;
		
		if (!mReg.cmps.IsCampScenario(mReg.sm.GetScenId()))
			btnInfo.SetActive(true);
		
		// The first click on an index only selects it, and a second click on the same index
		// confirms. For example, clicks on 2, 3, 3 act on the third click.
		if (previouslyClickedIndex != clickedIndex)
		{
			previouslyClickedIndex = clickedIndex;
			return;
		}
		
		if (flagSPMAllyCall)
		{
			Char chr = mReg.allyPool.GetChar(clickedIndex);
			
			// A missing character clears allyCallName but still closes the panel with this index.
			if (chr == null)
			{
				mReg.action.allyCallName = null;
			}
			else
			{	int res = mReg.allyPool.CanBeActivated(chr);
				
				// On failure the name is cleared, a message is shown and the panel stays open.
				if (res == CharPool.ACT_OK)
				{	mReg.action.allyCallName = chr.GetFirstName();
				}
				else
				{	mReg.action.allyCallName = null;
					DisplayActivationFailure(res, chr);
					return;
			}	}
			
			ReturnResult(clickedIndex);
		}
		else
		{
			// Call character panel
			if (mReg.cmps.IsCampScenario(mReg.sm.GetScenId()))
			{
				// Scroll input, the scroll camera and this panel are switched off before the stats
				// panel opens. Its return goes through CallbackBackFromCharacterPanel.
				mReg.game.isScrollListInputActive = false;
				mReg.game.scrollListCamera.SetActive(false);
		        gameObject.SetActive(false);
				mReg.game.panelCharacterStats.Show(mReg, mReg.allyPool.GetChar(clickedIndex), mReg.allyPool.GetChars(), CallbackBackFromCharacterPanel);
			}
			else
			{	if (mReg.charList.Get( mReg.cursor.GetXY() ) != null)
				{	mReg.game.ShowMessageBox("Info", "Units cannot move out from an occupied outpost.", null);
					return;
				}
				
				// Only ACT_OK closes the panel. Failures leave it open, and ActivateCharacter has
				// already shown the message.
				if (ActivateCharacter(mReg.allyPool.GetChar(clickedIndex)) == CharPool.ACT_OK)
				{	mReg.game.SetButtonMode(GameService.MODE_CANCEL);
					ReturnResult(clickedIndex);
				}
	}	}	}
	
	public void CallbackBackFromCharacterPanel(int choice)
	{
		// Reopens with the same callback and mode, which re-sorts the pool and clears the
		// selection.
		Show(mReg, callInputHandler, flagSPMAllyCall);
	}

	private void InfoButtonClicked()
	{
		// Needs a prior row click, because Show resets clickedIndex to -1.
		if (!mReg.cmps.IsCampScenario(mReg.sm.GetScenId()) && clickedIndex != -1)
		{
			mReg.game.isScrollListInputActive = false;
			mReg.game.scrollListCamera.SetActive(false);
	        gameObject.SetActive(false);
			mReg.game.panelCharacterStats.Show(mReg, mReg.allyPool.GetChar(clickedIndex), mReg.allyPool.GetChars(), CallbackBackFromCharacterPanel);
		}
	}
	
	void Update()
	{
		// Input is ignored while scroll-list input is off, for example while the stats panel is
		// shown.
		if (!mReg.game.isScrollListInputActive)
			return;
		
		if (MouseController.IsButtonReleased())
		{
			// The three checks are independent, and all of them run on the same release.
			if (mReg.game.IsRightButtonPressed(Input.mousePosition))
				ReturnResult(-1);
			
			if (mReg.game.IsLeftButtonPressed(Input.mousePosition))
				ChangeToNextSortOrder();

			if (btnInfo.HitTest(Input.mousePosition))
				InfoButtonClicked();
		}
	}
	
	private void ReturnResult(int result)
	{
		mReg.game.scrollListCamera.SetActive(false);
        gameObject.SetActive(false);
        callInputHandler(result);
	}
	
	private void ChangeToNextSortOrder()
	{
		// Cycles the option through 1..NUMBER_OF_SORT_ALGORITHMS and wraps back to 1.
		if (GameOptions.currentSortAlgorithm == CharPool.NUMBER_OF_SORT_ALGORITHMS)
			GameOptions.currentSortAlgorithm = 1;
		else
			GameOptions.currentSortAlgorithm++;

		strSortedBy = ApplyCurrentSortAlgorithm();
		// Resets scrolling, refills the rows from the top and clears the selection, so the next
		// click only selects.
		mReg.game.scrollListCamera.Reset(noOfListItems);
		RefreshHeaderInfo();
		InitEntries(0);
		previouslyClickedIndex = -1;
	}

	private int ActivateCharacter(Char chr)
	{	if (mReg.allyPool.GetSize() == 0)
			return CharPool.ACT_OK;

		int result = mReg.allyPool.Activate(chr, mReg.cursor.GetXY());

		switch(result)
		{
			case CharPool.ACT_OK:
				// On success the character is flagged as acting from the pool, and then the
				// pending action is executed.
				chr.SetActionInvokedFromPool(true);
				MoveOutAndWalk(chr);
				break;

			default:
				DisplayActivationFailure(result, chr);
				break;
		}
		return result;
	}
	
	private void DisplayActivationFailure(int result, Char chr)
	{
		// Result codes not listed here show no message.
		switch(result)
		{
			case CharPool.ACT_MAX_ACTIVE_FACTION_LIMIT_REACHED:
				mReg.game.ShowMessageBox("Info", "Activation limit reached (" + mReg.charList.GetNoOfFactionMembers(Faction.ALLY) + "/" + mReg.allyPool.GetMaxActiveFactionMembers() + ").", null);
				break;
								
			case CharPool.ACT_WOUNDED:
				mReg.game.ShowMessageBox("Info", chr.GetFirstName() + " is not available yet.", null);
				break;
								
			case CharPool.ACT_FINISHED_TURN:
				mReg.game.ShowMessageBox("Info", chr.GetFirstName() + " has finished his turn already.", null);
				break;
	}	}

	public string ApplyCurrentSortAlgorithm()
	{
		// The pool re-sorts itself first. The switch only picks the header label and keeps this
		// fallback for options outside 1–5.
		strSortedBy = "Unknown sort algorithm";
		
		mReg.allyPool.ApplyCurrenSortAlgorithm();
		
		switch(GameOptions.currentSortAlgorithm)
		{
			case 1:		strSortedBy = "Class";		break;
			case 2:		strSortedBy = "Level";		break;
			case 3:		strSortedBy = "HP";			break;
			case 4:		strSortedBy = "Damage";		break;
			case 5:		strSortedBy = "Mov";		break;
		}
		
		return strSortedBy;
	}
	
    private void MoveOutAndWalk(Char chr)
    {
		// The button mode is set before Execute, and any exception from Execute is swallowed.
		mReg.game.SetButtonMode(GameService.MODE_CANCEL);
        try
        {
            mReg.action.Execute();
        }
        catch
        {
        }
    }
}

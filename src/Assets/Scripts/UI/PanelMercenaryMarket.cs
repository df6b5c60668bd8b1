/*
 * Runs the mercenary shop: a scrolling list in buy mode, with one fresh level-1 character per
 * hirable class, or in sell mode, with the owned allies that are not key characters. Show always
 * starts in buy mode, creates a fixed pool of MercEntry rows on first use and hands the item count
 * and row height to the shared scrollListCamera. That camera calls CallbackTopIndexChange on
 * scroll, which recycles the rows, and CallbackIndexClicked on a click; a second click on the same
 * index opens a yes/no dialog. The confirm callbacks change gold and the ally pool and then
 * refresh the list. Update handles the right-button exit and the tab switch, and isInputActive
 * blocks it while a dialog is open.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Diese Klasse stellt die Bilschirmseite für den Söldnermarkt bereit
/// und ist mit Fontklasse und Bildklasse ausgestattet.
/// </summary>

public class PanelMercenaryMarket : MonoBehaviour
{
    // Panel view objects
    private FontBasic fontHeader;
    private FontBasic fontGold;
    private ScreenSprite background;
    private Button btnClose;

    // Sort elements
    private ScreenSprite tabBuySell;
    private string strSortedBy;

    // Parameter & internal logic
    public const int SELL_PER_CENT_MERC = 30;
    public const byte MODE_BUY = 1;
    public const byte MODE_SELL = 2;
    /// <summary>
    /// 0xff matches neither MODE_BUY nor MODE_SELL, so before the first Show no mode is selected.
    /// </summary>
    private byte shopMode = 0xff;

    private GUICallbackDelegate callInputHandler;
    private SystemRegistry mReg;
    private bool flagInitialized = false;

    // List entries
    private FlexList visibleListEntries;
    private CharVector mercList;
    private int noOfListItems;
    /// <summary>
    /// -1 means nothing is selected; a purchase or sale needs two consecutive clicks on the same
    /// index.
    /// </summary>
    private int previouslyClickedIndex;		// memory for previously clicked entry
    private int clickedIndex;				// memory for currently clicked entry
    /// <summary>
    /// Cleared while a yes/no dialog is open so Update ignores clicks; each confirm callback sets
    /// it back whatever the answer.
    /// </summary>
    private bool isInputActive = false;

    // Sort variables
    private int topIndex;		// save menu-item at top position

    #region Konstruktor

    // ************************************************************************
    // Panel lifetime management.
    // ************************************************************************

    /// <summary>
    /// Initializes a new instance of the panel class.
    /// </summary>
    public PanelMercenaryMarket()
    {
    }

    #endregion

    #region Methoden

    // ************************************************************************
    // General methods.
    // ************************************************************************

    /// <summary>
    /// Turns panel on.
    /// </summary>
    /// <param name="reg">Registry instance.</param>
    /// <param name="callbackFunction">Callback function.</param>
    public void Show(SystemRegistry reg, GUICallbackDelegate callbackFunction)
    {
        mReg = reg;
        // Each Show rebuilds the buy list, so new candidate characters are created every time the
        // panel opens.
        shopMode = MODE_BUY;
        mercList = GetBuyList();
        noOfListItems = mercList.Count;
        isInputActive = true;

        // Sprites and rows are created only once; on later calls the existing rows are just
        // refilled from index 0.
        if (!flagInitialized)
        {
            CreateEntries();
            flagInitialized = true;
        }
        else
            InitEntries(0);

        topIndex = 0;	// init menu item on top

        gameObject.SetActive(true);

        // Frame 0 of the tab sprite is the buy-mode image, the same frame SwitchToBuyMode sets.
        tabBuySell.SetFrameSequence(new int[1] { 0 });

        // Activate container for sort lists
        reg.game.scrollListCamera.SetActive(true);

        // Init list container
        reg.game.scrollListCamera.Init(
            reg,
            noOfListItems,
            MercEntry.GetHeight(),
            new GUICallbackDelegate(CallbackTopIndexChange),
            new GUICallbackDelegate(CallbackIndexClicked)
        );

        // Clears pending mouse state so the click that opened the panel does not act on it.
        MouseController.Reset();

        callInputHandler = callbackFunction;

        // Both click indexes start at -1 so no earlier selection can complete a confirmation.
        previouslyClickedIndex = -1;

        clickedIndex = -1;

        RefreshHeaderInfo();
    }

    private void RefreshHeaderInfo()
    {
        fontGold.SetText("Gold: " + Char.GetGold());

        // Builds the header from the current mode, e.g. "3 merc type(s) can be hired." in buy mode
        // or "5 merc(s) can be released." in sell mode.
        string headerText = mercList.Count + " " + (shopMode == MODE_BUY ? "merc type(s) can be hired." : "merc(s) can be released.");

        fontHeader.SetText(headerText);
        fontHeader.SetPosition(fontHeader.GetCenterX(), 0.074f, -1.0f);
    }

    private void CreateEntries()
    {
        // Each view object is parented to the panel so that deactivating the panel hides it too.
        background = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "bg.png");
        background.transform.parent = gameObject.transform;
        background.SetPosition(0.0f, 0.0f, 0.0f);
        background.name = "Background";

        tabBuySell = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1, 2, "ta2.png");
        tabBuySell.transform.parent = gameObject.transform;
        tabBuySell.SetPosition(0.065f, 0.000f, -1.0f);
        tabBuySell.name = "Tab Buy Sell";

        btnClose = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png", 1.0f);
        btnClose.SetText("Close");
        btnClose.transform.parent = gameObject.transform;
        btnClose.SetPosition(0.719f, 0.8805f, -1.0f);
        btnClose.name = "Button Close";

        fontHeader = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
        fontHeader.transform.parent = gameObject.transform;
        fontHeader.SetColorMaterial(GameConfiguration.COLOR_TEXT);

        fontGold = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
        fontGold.transform.parent = gameObject.transform;
        fontGold.SetColorMaterial(GameConfiguration.COLOR_TEXT);
        fontGold.SetPosition(0.65f, 0.02f, -1.0f);

        // create a list of entries that can be displayed at once
        int maxDisplayedMercs = (int)Mathf.Ceil(1.0f / MercEntry.GetHeight()) + 1;
        // The row count covers a height of 1.0 plus one extra row for partial scrolling, e.g. a
        // row height of 0.15 gives ceil(6.67) + 1 = 8 rows.
        visibleListEntries = new FlexList();
        for (int i = 0; i < maxDisplayedMercs; ++i)
        {
            MercEntry entry = new MercEntry(mReg, gameObject);
            // When the list is empty, rows get index -10 and no character; rows beyond the list
            // get -10 and the first merc as filler until InitEntries assigns them.
            if (noOfListItems == 0)
                entry.Init(-10, null, 0);
            else if (i >= noOfListItems)
                entry.Init(-10, mercList.Get(0), 0);
            else
                entry.Init(i, mercList.Get(i), GetCharBuyPrice(i));
            visibleListEntries.Add(entry);
        }

    }

    private void InitEntries(int startIndex)
    {
        // Rows are recycled: row i shows list item startIndex + i, and rows past the end are moved
        // to -1.0. For example, with 8 rows, 5 items and startIndex 3, rows 0 and 1 show items 3
        // and 4 and rows 2 to 7 are moved away.
        int max = visibleListEntries.Count;

        int price;

        for (int i = 0; i < max; ++i)
        {
            MercEntry entry = (MercEntry)visibleListEntries[i];
            if (startIndex + i >= noOfListItems)
                // element is out of sight
                entry.SetPosition(-1.0f);
            else if (i >= noOfListItems)
                // element is out of sight
                entry.SetPosition(-10.0f);
            else
            {
                // The price depends on the mode: the full hire fee when buying, GetCharSellPrice
                // when selling.
                if (shopMode == MODE_BUY)
                    price = GetCharBuyPrice(startIndex + i);
                else
                    price = GetCharSellPrice(startIndex + i);

                entry.Assign(mercList.Get(startIndex + i), startIndex + i, price);
                // Y is taken from the list index, not the row index, so each row sits at its
                // absolute place in the full list.
                entry.SetPosition((startIndex + i) * MercEntry.GetHeight());
            }
        }
    }

    //***************************************ScrollList CallBack *******************************************

    public void CallbackTopIndexChange(int newTopIndex)
    {
        // save TopIndex for display
        topIndex = newTopIndex;

        // Value for TopIndex has changed
        InitEntries(newTopIndex);
    }

    // Callback if an menu entry got pressed (means MouseKey is released over its area)
    public void CallbackIndexClicked(int _clickedIndex)
    {
        clickedIndex = _clickedIndex;
        // The first click on an index only selects it; a repeated click on the same index carries
        // out the buy or sell.
        if (previouslyClickedIndex != clickedIndex)
        {
            previouslyClickedIndex = clickedIndex;
        }
        else
        {
            if (shopMode == MODE_BUY)
            {
                // Guards against an empty buy list, where no row holds a real merc.
                if (noOfListItems == 0)
                    return;

                // No hire is offered once the ally pool is at its maximum size.
                if (mReg.allyPool.GetSize() >= mReg.allyPool.GetMaxSize())
                {
                    mReg.game.ShowMessageBox("Info", "Size limit of barracks reached (" + mReg.allyPool.GetMaxSize() + "). Sell some mercs first.", null);
                    return;
                }

                int price = GetCharBuyPrice(clickedIndex);
                if (Char.GetGold() < price)
                {
                    mReg.game.ShowMessageBox("Info", "You can't afford the merc.", null);
                    return;
                }

                // Input stays off until CallbackConfirmBuyMerc runs, which also reads the
                // clickedIndex kept here.
                isInputActive = false;
                mReg.game.dlgYesNo.Show(mReg, "Query", "Hire " + mercList.Get(clickedIndex).GetClassName() + " for " + price + " gold?", new GUICallbackDelegate(CallbackConfirmBuyMerc));
            }
            else if (shopMode == MODE_SELL)
            {
                // Key characters cannot be released; GetSellList already leaves them out.
                if (noOfListItems == 0 || mercList.Get(clickedIndex).IsKeyChar())
                    return;

                int price = GetCharSellPrice(clickedIndex);

                isInputActive = false;
                mReg.game.dlgYesNo.Show(mReg, "Query", "Release " + mercList.Get(clickedIndex).GetFirstName() + " for " + price + " gold?", new GUICallbackDelegate(CallbackConfirmSellMerc));
            }
        }
    }

    //***************************************ScrollList CallBack *******************************************

    public void CallbackConfirmBuyMerc(int choice)
    {
        // The price is read again from the displayed template before ExchangeCharacterAfterHiring
        // replaces it.
        if (choice == DlgYesNo.YES)
        {
            // decrease players resources.
            int price = GetCharBuyPrice(clickedIndex);
            Char.IncGold(-price);
            // A failure to play the sound is swallowed so the purchase still completes.
            try
            {
                mReg.mgrSound.PlaySound(GameConfiguration.SOUND_CASH_REGISTER);
            }
            catch { }
            ;

            // Create a new mercenary this merc type.
            Char newMerc = mercList.Get(clickedIndex);
            // The hired merc is a new level-1 ally of the template's class that keeps the
            // template's first name; it is marked as a pool character before it is added to the
            // pool.
            newMerc = CharFactory.Create(
                            mReg, false, newMerc.GetClassId(), 1,
                            newMerc.GetFirstName(), 0, 0, Faction.ALLY, false, 0, false, true
                            );

            newMerc.SetPoolCharacter(true);
            mReg.allyPool.Add(newMerc);

            // Create a new merc of the same kind.
            ExchangeCharacterAfterHiring(clickedIndex);

            RefreshHeaderInfo();

            // Redraws at the current scroll position instead of jumping to the top.
            InitEntries(topIndex);
        }

        isInputActive = true;
    }

    public void CallbackConfirmSellMerc(int choice)
    {
        if (choice == DlgYesNo.YES)
        {
            // The sold merc is unequipped, removed from the pool, has its unique name released and
            // is discarded, in that order.
            Char c = mercList.Get(clickedIndex);

            mReg.items.UnequipAll(c);
            mReg.allyPool.RemovePermanent(c);

            NameDB.ReleaseUniqueName(c.GetGender(), c.GetFirstName());

            c.Discard();
            try
            {
                mReg.mgrSound.PlaySound(GameConfiguration.SOUND_CASH_REGISTER);
            }
            catch { }
            ;

            // increase the players resources.
            int price = GetCharSellPrice(clickedIndex);
            // The price was read through clickedIndex while mercList still held the sold merc; the
            // list is rebuilt only on the next line.
            Char.IncGold(price);

            mercList = GetSellList();

            // ResetList scrolls back to the top and updates the count in both the scroll camera
            // and the header.
            ResetList();
        }

        isInputActive = true;
    }

    /// <summary>
    /// Re-runs Show with the stored handler, so returning from the character panel always lands in
    /// buy mode with a freshly built list.
    /// </summary>
    public void CallbackBackFromCharacterPanel(int choice)
    {
        Show(mReg, callInputHandler);
    }

    //***************************************Utility Functions *************************************************

    private int GetCharBuyPrice(int index)
    {
        return mercList.Get(index).GetHireFee();
    }

    private int GetCharSellPrice(int index)
    {
        // Integer arithmetic: for a fee of 200 at level 3 the price is 200 * 30 / 100 + 22 * 2 =
        // 60 + 44 = 104 gold.
        return GetCharBuyPrice(index) * SELL_PER_CENT_MERC / 100 + 22 * (mercList.Get(index).GetLvl() - 1);
    }

    // creates a new char because the list entries contain the name
    private void ExchangeCharacterAfterHiring(int index)
    {
        // Replaces the hired template with a new level-1 candidate of the same class; if creation
        // throws, the old entry stays.
        try
        {
            Char c = CharFactory.Create(
                mReg, false, ((Char)mercList[index]).GetClassId(), 1,
                "", 0, 0, Faction.ALLY, false, 0, false, false
                );

            mercList[index] = c;
        }
        catch { }
        ;
    }

    // returns a chars vector with all hireable normal mercs
    private CharVector GetBuyList()
    {
        CharVector ret = new CharVector();
        // One candidate is created per hirable class id; creations that throw are skipped, so list
        // indexes need not match positions in the class list.
        FlexList normalClasses = mReg.game.Cmp().GetHirableMercs();
        IEnumerator enumerator = normalClasses.GetEnumerator();
        while (enumerator.MoveNext())
        {
            byte classId = (byte)enumerator.Current;
            try
            {
                Char c = CharFactory.Create(
                    mReg, false, classId, 1,
                    "", 0, 0, Faction.ALLY, false, 0, false, false
                    );

                ret.Add(c);
            }
            catch { }
            ;
        }

        return ret;
    }

    // returns a chars vector with all currently owned chars
    private CharVector GetSellList()
    {
        // apply the current sort algorithm
        mReg.allyPool.ApplyCurrenSortAlgorithm();

        // The pool is sorted first so that the sell list follows the pool's current sort order.
        CharVector ret = new CharVector();
        IEnumerator enumerator = mReg.allyPool.GetChars().GetEnumerator();
        while (enumerator.MoveNext())
        {
            Char c = (Char)enumerator.Current;
            if (!c.IsKeyChar())
                ret.Add(c);
        }

        return ret;
    }

    // *************************************** SWITCH FUNCTIONS *************************************************

    protected void SwitchToBuyMode()
    {
        // Switching to the mode already active does nothing, so the list and the scroll position
        // are kept.
        if (shopMode == MODE_BUY)
            return;

        shopMode = MODE_BUY;
        tabBuySell.SetFrameSequence(new int[1] { 0 });
        ResetList();
    }

    protected void SwitchToSellMode()
    {
        if (shopMode == MODE_SELL)
            return;

        // Names held by the buy-mode candidates are released before the list is replaced with
        // owned mercs.
        ReleaseNames();

        shopMode = MODE_SELL;
        tabBuySell.SetFrameSequence(new int[1] { 1 });
        ResetList();
    }

    public void ResetList()
    {
        // setting the topmost index plus recreating the menu items
        switch (shopMode)
        {
            case MODE_BUY:
                mercList = GetBuyList();
                break;
            case MODE_SELL:
                mercList = GetSellList();
                break;
        }

        noOfListItems = mercList.Count;
        topIndex = 0;
        InitEntries(0);
        // The scroll camera is given the new item count; topIndex and the rows were already reset
        // to 0 above.
        mReg.game.scrollListCamera.Reset(noOfListItems);
        // Clears the selection so a click on the old list cannot confirm an item in the new one.
        previouslyClickedIndex = -1;

        RefreshHeaderInfo();
    }

    private void ReleaseNames()
    {
        IEnumerator enumerator = mercList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Char c = (Char)enumerator.Current;
            NameDB.ReleaseUniqueName(c.GetGender(), c.GetFirstName());
        }
    }

    // Mouse position check against active areas
    private void Update()
    {
        // Clicks are ignored while a dialog is open or while the shared scroll list has input
        // turned off.
        if (!isInputActive)
            return;

        if (!mReg.game.isScrollListInputActive)
            return;

        if (MouseController.IsButtonReleased())
        {
            // Right Mouse
            if (mReg.game.IsRightButtonPressed(Input.mousePosition))
            {
                // release the names of the offered mercs when leaving the buy mode
                if (shopMode == MODE_BUY)
                    ReleaseNames();

                // Candidate names are released only when leaving buy mode; in sell mode the list
                // holds owned mercs whose names stay in use.
                ReturnResult(-1);
            }

            // tab buttons buy & sell
            if (tabBuySell.HitTest(Input.mousePosition))
            {
                // A hit on the tab sprite is split at x = 222 * scaleX: positions left of it
                // select buy mode, positions right of it select sell mode.
                if (Input.mousePosition.x <= 222 * mReg.scaleX)
                    SwitchToBuyMode();
                else
                    SwitchToSellMode();
            }

        }
    }

    // callback function and close
    private void ReturnResult(int result)
    {
        // The scroll camera and the panel are deactivated before the handler runs, so the handler
        // can open another panel at once.
        mReg.game.scrollListCamera.SetActive(false);
        gameObject.SetActive(false);
        callInputHandler(result);
    }

    #endregion
}

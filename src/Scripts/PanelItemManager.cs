/*
 * Lists every unused inventory item with its sell price, and shows the item count and the player's
 * gold in the header. A first click on a row selects it, and a second click on the same row asks
 * whether to sell it. Optimize all hands items out to allies, and Sell all sells the standard
 * items after confirmation. Each change to the inventory ends in ResetList, which reloads the list
 * and scrolls back to the top.
 */
using UnityEngine;
using System.Collections;
using System;

public class PanelItemManager : MonoBehaviour {
private ScreenSprite background;
private Button btnClose;
private Button btnOptimizeAll;
private Button btnSellAll;
private FontBasic fontHeader;
private GUICallbackDelegate callInputHandler;
private SystemRegistry mReg;
private bool flagInitialized;
private FlexList visibleListEntries;
private int noOfListItems;
private int clickedIndex;
private int previouslyClickedIndex;
private FlexList itemList;
private bool isInputActive;
private Item cursoredItem;

public void Show (SystemRegistry reg, GUICallbackDelegate callbackFunction)
{
    mReg = reg;
    // Loaded before CreateEntries because it sets noOfListItems, which the row creation reads.
    itemList = GetItemList();
    isInputActive = true;
    if (!flagInitialized) { CreateEntries(); flagInitialized = true; }
    InitEntries(0);
    gameObject.SetActive(true);
    mReg.game.isScrollListInputActive = true;
    reg.game.scrollListCamera.SetActive(true);
    reg.game.scrollListCamera.Init(reg, noOfListItems, ItemEntry.GetHeight(), new GUICallbackDelegate(CallbackTopIndexChange), new GUICallbackDelegate(CallbackIndexClicked));
    MouseController.Reset();   
    callInputHandler = callbackFunction;
    previouslyClickedIndex = -1;
}

private void CreateEntries ()
{
    background =  mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "bg.png");
    background.transform.parent = gameObject.transform;
    background.SetPosition(0f, 0f, 0f);
    background.name = "Background"; 
		
    btnClose = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png", 1f);
    btnClose.SetText("Close");
    btnClose.transform.parent = gameObject.transform;
    btnClose.SetPosition(0.719f, 0.8805f, -1f);
    btnClose.name = "Button Close";

    btnOptimizeAll = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_large.png", 1f);
    btnOptimizeAll.SetText("Optimize all");
    btnOptimizeAll.transform.parent = gameObject.transform;
    btnOptimizeAll.SetPosition(0.06f, 0.9f, -1f);
    btnOptimizeAll.name = "Button Optimize All";

    btnSellAll = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_large.png", 1f);
    btnSellAll.SetText("Sell all");
    btnSellAll.transform.parent = gameObject.transform;
    btnSellAll.SetPosition(0.4f, 0.9f, -1f);
    btnSellAll.name = "Button Sell All";
		
    fontHeader = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1f);
    fontHeader.transform.parent = gameObject.transform;
    fontHeader.SetColorMaterial(GameConfiguration.COLOR_WHITE);

    // Rows to cover a height of 1 in list units plus one partly visible row, e.g. a height of 0.2
    // gives 5 + 1 = 6.
    int noOfEntries = (int) Mathf.Ceil(1f / ItemEntry.GetHeight()) + 1;
    
    visibleListEntries = new FlexList ();
    for (int i = 0; i < noOfEntries; i++)
    {
        ItemEntry itmEntry = new ItemEntry (mReg, gameObject);
        // All rows are made in sell mode; rows without a list item get index -10, with item 0 as a
        // placeholder when the list is not empty.
        if (noOfListItems == 0) itmEntry.Create(-10, null, PanelItemMerchant.MODE_SELL);
        else if (i >= noOfListItems)  itmEntry.Create(-10, (Item)itemList[0], PanelItemMerchant.MODE_SELL);
        else itmEntry.Create(i, (Item)itemList[i], PanelItemMerchant.MODE_SELL);
        visibleListEntries.Add (itmEntry);
    }
}

private void InitEntries (int startIndex) // Entries can update themselves at the list index 'startIndex'.
{
    // Header is rebuilt on every scroll, so count and gold stay current after a sale.
    fontHeader.SetText(itemList.Count.ToString() + " unused items    Gold: " + Char.GetGold().ToString());
    fontHeader.SetPosition(fontHeader.GetCenterX(), 0.05f, -1f);

    for(int i = visibleListEntries.Count, j; i-- > 0; )
    {
        j = i + startIndex;
        ItemEntry itmEntry = (ItemEntry)visibleListEntries[i];
        if (j >= noOfListItems) itmEntry.SetPosition(-1f);
        else if (i >= noOfListItems) itmEntry.SetPosition(-10f);
        else 
        {
            itmEntry.Assign((Item)itemList[j], PanelItemMerchant.MODE_SELL);
            itmEntry.SetPosition(j * ItemEntry.GetHeight());
        }
    }
}

public void CallbackTopIndexChange(int newTopIndex) { InitEntries(newTopIndex); }

public void CallbackIndexClicked(int _clickedIndex)
{
    clickedIndex = _clickedIndex;
    
    // A first click only selects; a repeat click on the same row goes on to sell.
    if (previouslyClickedIndex != clickedIndex) { previouslyClickedIndex = clickedIndex; return; }

    if (noOfListItems == 0) return;

    // Kept so CallbackConfirmSell knows which item to sell once the dialog answers.
    cursoredItem = (Item)itemList[clickedIndex];
    isInputActive = false;
    mReg.game.dlgYesNo.Show(mReg, _text: "Sell " + cursoredItem.name + "?", _callbackFunction: new GUICallbackDelegate (CallbackConfirmSell));
}

/// <summary>
/// On YES the item is removed and 30 percent of its price is paid with integer division, e.g. price
/// 95 gives 2850 / 100 = 28 gold. The sound is wrapped in try/catch so a sound failure does not
/// stop the sale.
/// </summary>
public void CallbackConfirmSell (int choice)
{
    if (choice == DlgYesNo.YES) 
    {
        mReg.items.RemoveItemFromInventory(cursoredItem.type, cursoredItem.lvl);
        try { mReg.mgrSound.PlaySound(GameConfiguration.SOUND_CASH_REGISTER); } catch {}
        Char.IncGold(cursoredItem.price * 30 / 100);
        ResetList();
    }
    isInputActive = true;
}

public void ResetList()
{
    itemList = GetItemList();
    noOfListItems = itemList.Count;
    InitEntries(0);
    mReg.game.scrollListCamera.Reset(noOfListItems);
    previouslyClickedIndex = -1;
}

/// <summary>
/// Covers all catalogs, unlike a per-slot list, and also sets noOfListItems.
/// </summary>
private FlexList GetItemList()
{
    FlexList fl = mReg.items.GetAllInventoryItems();
    noOfListItems = fl.Count;
    return fl;
}

/// <summary>
/// Allies are sorted by the current algorithm first, then each one in that order is optimized until
/// the allies run out or no unequipped items remain.
/// </summary>
private void OptimizeAll()
{
    if (itemList.Count == 0) return;
    mReg.allyPool.ApplyCurrenSortAlgorithm();
    IEnumerator allyEnum = mReg.allyPool.GetEnumerator();

    while (allyEnum.MoveNext() && mReg.items.GetNoOfUnequipedItems() != 0) mReg.items.Optimize((Char)allyEnum.Current);

    ResetList();
}

private void SellAll()
{
    if (itemList.Count == 0) return;
    // Input stays off until the dialog callback runs.
    isInputActive = false;
    mReg.game.dlgYesNo.Show(mReg, _text: "Sell all unused standard items? (Legendary and rare items have to be sold individually.)", _callbackFunction: new GUICallbackDelegate (CallbackSellAllConfirmation));
}

private void CallbackSellAllConfirmation (int choice)
{
    if (choice == DlgYesNo.YES) 
    {
        try { mReg.mgrSound.PlaySound(GameConfiguration.SOUND_CASH_REGISTER); } catch {}
        // Gold added is whatever SellAllInventoryItemsButLegendary returns.
        Char.IncGold(mReg.items.SellAllInventoryItemsButLegendary());
        ResetList();
    }
    isInputActive = true;
}

private void Update () 
{
    if(!isInputActive) return;
    if(MouseController.IsButtonReleased() )
    {
        // The two button tests are independent, and both act on the mouse release.
        if (btnOptimizeAll.HitTest(Input.mousePosition)) { try { mReg.mgrSound.PlaySound(GameConfiguration.SOUND_BTN_CLICK); } catch {} OptimizeAll(); }
        if (btnSellAll.HitTest(Input.mousePosition)) { try { mReg.mgrSound.PlaySound(GameConfiguration.SOUND_BTN_CLICK); } catch {} SellAll(); }

        // Return result to caller: Click on menu - Back.
        if(mReg.game.IsRightButtonPressed(Input.mousePosition)) { ReturnResult((int)GUIEquipInventoryPool.CHOICE.INVALID); return; }
    }
}


private void ReturnResult (int result)
{
    mReg.game.scrollListCamera.SetActive(false);
    gameObject.SetActive(false);
    callInputHandler (result);
}

}

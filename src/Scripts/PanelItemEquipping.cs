/*
 * Shows a scrolling list of the inventory items that fit one equipment slot of a character, with
 * the item already in that slot placed first, and lets the player equip or unequip by clicking.
 * Show loads the list, builds the sprites and a fixed pool of row objects once, and gives the
 * scroll list camera two callbacks: a new top index repositions the pooled rows, and a click goes
 * to CallbackIndexClicked. A first click on a row previews the attribute change and a second click
 * on the same row acts on it. Results reach the caller through the delegate given to Show, after
 * the panel and scroll camera are hidden.
 */
using UnityEngine;

public class PanelItemEquipping : MonoBehaviour {
private ScreenSprite background;
private Button btnClose;
private ScreenSprite spriteEquipped;
private FontBasic fontHeader;
private FontBasic fontItemComparison;
private GUICallbackDelegate callInputHandler;
private SystemRegistry mReg;
private bool flagInitialized;
/// <summary>
/// Pool of row objects reused while scrolling; its size does not depend on the list length.
/// </summary>
private FlexList visibleListEntries;
private int noOfListItems;
private int clickedIndex;
/// <summary>
/// -1 means no row has been clicked yet, so the next click only previews.
/// </summary>
private int previouslyClickedIndex;
private FlexList itemList;
private byte itemCatalogId;
private bool isInputActive;
private Item cursoredItem;
private Char charPanelCalledFor;

public void Show (SystemRegistry reg, Char _charPanelCalledFor, byte _itemCatalogId, GUICallbackDelegate callbackFunction)
{
    // GetItemList must run before CreateEntries, because it also sets noOfListItems, which
    // CreateEntries reads.
    mReg = reg; charPanelCalledFor = _charPanelCalledFor; itemCatalogId = _itemCatalogId; itemList = GetItemList();
    isInputActive = true;
    // The sprites and rows are built on the first Show only, so later calls refresh the header
    // text in InitEntries instead.
    if (!flagInitialized)
    { CreateEntries(); flagInitialized = true; }
    InitEntries(0);
    fontItemComparison.SetText(string.Empty);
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

    spriteEquipped = mReg.factory.CreateScreenSprite(mReg, mReg.game.scrollListCamera.GetComponent<Camera>(), "equipped.png");
    spriteEquipped.transform.parent = gameObject.transform;
    spriteEquipped.SetPosition(-0.09f, 0.05f, -2.5f);
    spriteEquipped.name = "Equipped Mark";

    fontHeader = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1f);
    fontHeader.transform.parent = gameObject.transform;
    fontHeader.SetColorMaterial(GameConfiguration.COLOR_WHITE);
    fontHeader.SetText(charPanelCalledFor.GetFirstName() + " - " + "Equipable" + " " + ItemSpec.GetItemTypeLabel(Item.CATALOG[itemCatalogId][0]) + "s");
    fontHeader.SetPosition(fontHeader.GetCenterX(), 0.01f, -1f);
		
    fontItemComparison = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 0.85f);
    fontItemComparison.transform.parent = gameObject.transform;

    // Rows needed to cover a height of 1 in list units, plus one for a row cut off while
    // scrolling; with a row height of 0.15, Ceil(6.67) = 7, plus 1 gives 8 rows.
    int noOfEntries = (int) Mathf.Ceil(1f / ItemEntry.GetHeight()) + 1;
    
    visibleListEntries = new FlexList ();
    for (int i = 0; i < noOfEntries; i++)
    {
        ItemEntry itmEntry = new ItemEntry (mReg, gameObject);
        // Every pooled row gets something to draw: index -10 with no item for an empty list, or
        // index -10 with item 0 for rows past the end of a short list.
        if (noOfListItems == 0) itmEntry.Create(-10, null);
        else if (i >= noOfListItems)  itmEntry.Create(-10, (Item)itemList[0]);
        else itmEntry.Create(i, (Item)itemList[i]);
        itmEntry.DisablePrice();
        visibleListEntries.Add (itmEntry);
    }
}

/// <summary>
/// Pooled row i shows list index j = i + startIndex and is placed at j times the row height; with
/// startIndex 3 and 8 rows, the rows show items 3 to 10.
/// </summary>
private void InitEntries (int startIndex) // Entries can update themselves at the list index 'startIndex'.
{
    fontHeader.SetText(charPanelCalledFor.GetFirstName() + " - " + "Equipable" + " " + ItemSpec.GetItemTypeLabel(Item.CATALOG[itemCatalogId][0]) + "s");
    fontHeader.SetPosition(fontHeader.GetCenterX(), 0.01f, -1f);
    byte slotIndex = mReg.items.GetItemSlotForCatalogId(itemCatalogId);

    // Show the equipped mark on the top item only if an equipable item is going to be the first in list.
    if (itemList.Count > 0 && charPanelCalledFor.equipment[slotIndex].lvl == ((Item)itemList[0]).lvl && charPanelCalledFor.equipment[slotIndex].type == ((Item)itemList[0]).type) spriteEquipped.SetActive(true);
    else spriteEquipped.SetActive(false);

    for(int i = visibleListEntries.Count, j; i-- > 0; )
    {
        j = i + startIndex;
        ItemEntry itmEntry = (ItemEntry)visibleListEntries[i];
        // Rows with no list item at their index are moved to -1, or to -10 when the list is
        // shorter than the pool.
        if (j >= noOfListItems) itmEntry.SetPosition(-1f);
        else if (i >= noOfListItems) itmEntry.SetPosition(-10f);
        else 
        {
            itmEntry.Assign((Item)itemList[j]);
            itmEntry.SetPosition(j * ItemEntry.GetHeight());
        }
    }
}

public void CallbackTopIndexChange(int newTopIndex) { InitEntries(newTopIndex); }

/// <summary>
/// A click on a new row stores it and previews; a second click on the same row tries to equip.
/// </summary>
public void CallbackIndexClicked(int _clickedIndex)
{
    clickedIndex = _clickedIndex;
    AdjustItemHeaderDisplay(clickedIndex);
    
    if (previouslyClickedIndex != clickedIndex) { previouslyClickedIndex = clickedIndex; return; }
    
    // EquipItem returns false when it opens the unequip dialog, so no result is sent then;
    // CallbackConfirmUnequipItem sends it later.
    if (EquipItem(charPanelCalledFor, clickedIndex)) ReturnResult((int)GUIEquipInventoryChar.CHOICE.CONFIRM);
}

/// <summary>
/// Returns false for an empty list or when row 0, the equipped item, was chosen while the slot is
/// filled. Otherwise the equipped item goes back to the inventory and is unequipped before the
/// chosen item is taken from the inventory and equipped.
/// </summary>
private bool EquipItem(Char chr, int index)
{
    if (itemList.Count == 0) return false;

    // Unequip the equipped item to restore it to the player's inventory.
    if (chr.equipment[mReg.items.GetItemSlotForCatalogId(itemCatalogId)].type != (byte)ItemSpec.TYPE.EMPTY)
    {
        if (index == 0) // Unequipping confirmation dialog.
        {
            isInputActive = false;
            mReg.game.dlgYesNo.Show(mReg, _text: "Unequip item?", _callbackFunction: new GUICallbackDelegate (CallbackConfirmUnequipItem));
            return false;
        }
        // Type and level are read from the slot before UnequipItem is called with them.
        mReg.items.AddItemToInventory(chr.equipment[mReg.items.GetItemSlotForCatalogId(itemCatalogId)].type, chr.equipment[mReg.items.GetItemSlotForCatalogId(itemCatalogId)].lvl);
        mReg.items.UnequipItem(chr, chr.equipment[mReg.items.GetItemSlotForCatalogId(itemCatalogId)].type, chr.equipment[mReg.items.GetItemSlotForCatalogId(itemCatalogId)].lvl);
    }

    // Equip the item of a given type and strength from the player's inventory.
    Item itm = (Item)itemList[clickedIndex];
    if (itm != null) 
    {
        mReg.items.RemoveItemFromInventory(itm.type, itm.lvl);
        mReg.items.EquipItem (chr, itm.type, itm.lvl);
    }
    return true;
}

/// <summary>
/// On YES the equipped item returns to the inventory, is unequipped and CONFIRM is sent; any other
/// choice only re-enables input and keeps the panel open.
/// </summary>
private void CallbackConfirmUnequipItem (int choice)
{
    if (choice == DlgYesNo.YES) 
    {
        mReg.items.AddItemToInventory(charPanelCalledFor.equipment[mReg.items.GetItemSlotForCatalogId(itemCatalogId)].type, charPanelCalledFor.equipment[mReg.items.GetItemSlotForCatalogId(itemCatalogId)].lvl);
        mReg.items.UnequipItem(charPanelCalledFor, charPanelCalledFor.equipment[mReg.items.GetItemSlotForCatalogId(itemCatalogId)].type, charPanelCalledFor.equipment[mReg.items.GetItemSlotForCatalogId(itemCatalogId)].lvl);
        isInputActive = true;
        ReturnResult((int)GUIEquipInventoryChar.CHOICE.CONFIRM);
    }
    isInputActive = true;
}

private void AdjustItemHeaderDisplay (int clickedIndex)
{
    // An empty delta string is shown as "No change", and the text color comes from the same
    // character and item.
    string itemAttributeDeltaInfo = mReg.items.GetAttributeDeltaInfo(charPanelCalledFor, (Item)itemList[clickedIndex]);            
    if (itemAttributeDeltaInfo.Equals(string.Empty)) itemAttributeDeltaInfo = "No change";
    fontItemComparison.SetText(itemAttributeDeltaInfo);
    fontItemComparison.SetPosition(fontItemComparison.GetCenterX(), 0.07f, -1f);
    fontItemComparison.SetColorMaterial(mReg.items.GetAttributeDelatColor(charPanelCalledFor, (Item)itemList[clickedIndex]));
}

/// <summary>
/// Reloads the list after the inventory changed, puts the rows back at index 0 and resets the
/// scroll camera to the new count.
/// </summary>
public void ResetList()
{
    itemList = GetItemList();
    noOfListItems = itemList.Count;
    fontItemComparison.SetText(string.Empty);
    InitEntries(0);
    mReg.game.scrollListCamera.Reset(noOfListItems);
    previouslyClickedIndex = -1;
}

private FlexList GetItemList()
{
    FlexList fl = mReg.items.GetInventoryItems(itemCatalogId);
    // The equipped item is inserted at index 0 only when the slot is not empty, which is why row 0
    // means the equipped item elsewhere.
    if (charPanelCalledFor.equipment[mReg.items.GetItemSlotForCatalogId(itemCatalogId)].type != (byte)ItemSpec.TYPE.EMPTY)  fl.Insert(0, charPanelCalledFor.GetEquippedItem(itemCatalogId));
    noOfListItems = fl.Count;
    return fl;
}

private void Update () 
{
    // Input is off while a yes/no dialog is open.
    if(!isInputActive) return;
    if(MouseController.IsButtonReleased() )
    {            
        // Return result to caller: Click on menu - Back.
        if(mReg.game.IsRightButtonPressed(Input.mousePosition)) { ReturnResult((int)GUIEquipInventoryChar.CHOICE.INVALID); return; }
    }
}

/// <summary>
/// The scroll camera and panel are hidden before the caller's delegate runs.
/// </summary>
private void ReturnResult (int result)
{
    mReg.game.scrollListCamera.SetActive(false);
    gameObject.SetActive(false);
    callInputHandler (result);
}

}

/*
 * Runs the merchant screen, where the player buys items from a catalog or sells items from the
 * inventory, for weapons, armor or accessories. Show resets the panel to buying weapons and hands
 * the list size and two callbacks to the shared scroll-list camera. After that the camera drives
 * CallbackTopIndexChange, which re-lays the reused row entries, and CallbackIndexClicked, which
 * opens trade dialogs. Clicks on the tabs and buttons are read each frame in Update while
 * isInputActive is set. Each dialog callback turns input back on, and ReturnResult hands -1 to the
 * caller's delegate when the panel closes.
 */
using System;
using UnityEngine;

public class PanelItemMerchant : MonoBehaviour
{
	public const byte MODE_BUY = 1;
	public const byte MODE_SELL = 2;

	private ScreenSprite background;
	private Button btnClose;
	private Button btnToggle;
	private Button btnSellAll;
	private ScreenSprite tabBuySell;
	private ScreenSprite tabItemType;
	private FontBasic fontGold;
	private FontBasic fontItemComparison;
	private GUICallbackDelegate callInputHandler;
	private SystemRegistry mReg;
	private bool flagInitialized;
	private FlexList visibleListEntries;
	private int visibleListSize;
	private int noOfListItems;
	private int clickedIndex;
	private int previouslyClickedIndex;
	private FlexList itemList;
	private byte itemCatalogId;
	private byte wpnCatalogId;
	private byte armorCatalogId;
	private byte shopMode;
	private bool isInputActive;
	private Item cursoredItem;
	private int topIndex;
	private Char charPanelCalledFor;
	private Char charBetterItemCursored;

	private static int[] TAB_ITEM_TYPE_WEAPON = new int[] { 0 };
	private static int[] TAB_ITEM_TYPE_ARMOR = new int[] { 1 };
	private static int[] TAB_ITEM_TYPE_JEWLERY = new int[] { 2 };
		
	/// <summary>
	/// The first call builds all sprites and rows, and later calls reuse them. Setting
	/// previouslyClickedIndex to -1 means the first click on any row only selects it.
	/// </summary>
	public void Show(SystemRegistry reg, byte _wpnCatalogId, byte _armorCatalogId, Char _charPanelCalledFor, GUICallbackDelegate callbackFunction)
	{
		mReg = reg;
		
		wpnCatalogId = _wpnCatalogId;
		armorCatalogId = _armorCatalogId;
		charPanelCalledFor = _charPanelCalledFor;
		shopMode = MODE_BUY;
		itemCatalogId = wpnCatalogId;
		topIndex = 0;
		itemList = GetBuyItems(itemCatalogId);
		noOfListItems = itemList.Count;		
		isInputActive = true;
		if (!flagInitialized)
		{
			CreateEntries();
			flagInitialized = true;
		}
		else
		{
			InitEntries(0);
		}		
		tabItemType.SetFrameSequence(new int[] { 0 });
		tabBuySell.SetFrameSequence(new int[] { 0 });
		charBetterItemCursored = null;
		AdjustGoldDisplay();
		fontItemComparison.SetText(string.Empty);
		gameObject.SetActive(true);
		btnSellAll.SetActive(false);
		mReg.game.isScrollListInputActive = true;
		reg.game.scrollListCamera.SetActive(true);
		// The scroll camera owns scrolling and hit-testing of rows, and reports back through the
		// two callbacks given here.
		reg.game.scrollListCamera.Init(reg, noOfListItems, ItemEntry.GetHeight(), CallbackTopIndexChange, CallbackIndexClicked);
		MouseController.Reset();
		callInputHandler = callbackFunction;
		previouslyClickedIndex = -1;
	}

	private void CreateEntries()
	{
		background = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "bg.png");
		background.transform.parent = gameObject.transform;
		background.SetPosition(0.0f, 0.0f, 0.0f);
		background.name = "Background";
		
		tabBuySell = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1, 2, "ta2.png");
		tabBuySell.transform.parent = gameObject.transform;
		tabBuySell.SetPosition(0.065f, 0.0f, -1.0f);
		tabBuySell.name = "Tab Buy Sell";
		
		tabItemType = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 3, 1, "ta3.png");
		tabItemType.transform.parent = gameObject.transform;
		tabItemType.SetPosition(0.015f, 0.116f, -1.0f);
		tabItemType.name = "Tab Item Types";
		
		btnClose = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png", 1.0f);
		btnClose.SetText("Close");
		btnClose.transform.parent = gameObject.transform;
		btnClose.SetPosition(0.719f, 0.8805f, -1.0f);
		btnClose.name = "Button Close";
		
		btnToggle = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png", 1.0f);
		btnToggle.SetText("Toggle");
		btnToggle.transform.parent = gameObject.transform;
		btnToggle.SetPosition(0.0f, 0.8805f, -1.0f);
		btnToggle.name = "Button Toggle";
		
		btnSellAll = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_large.png", 1.0f);
		btnSellAll.SetText("Sell all");
		btnSellAll.transform.parent = gameObject.transform;
		btnSellAll.SetPosition(btnSellAll.GetCenterX(), 0.901f, -1.0f);
		btnSellAll.name = "Button Sell All";
		
		fontGold = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontGold.transform.parent = gameObject.transform;
		fontGold.SetColorMaterial(GameConfiguration.COLOR_TEXT);
		
		fontItemComparison = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 0.85f);
		fontItemComparison.transform.parent = gameObject.transform;
		
		itemList = GetBuyItems(wpnCatalogId);
		// Builds enough rows to cover the screen plus one for partly visible rows. For example, a
		// row height of 0.15 gives Ceil(6.67) = 7, plus 1, so 8 rows. These rows are recycled
		// while scrolling rather than one per item.
		visibleListSize = (int)(Mathf.Ceil(1.0f / ItemEntry.GetHeight())) + 1;
		visibleListEntries = new FlexList();
		for (int i = 0; i < visibleListSize; i++)
		{
			ItemEntry entry = new ItemEntry(mReg, gameObject);
			// Rows with no matching item are created at position -10, which keeps them out of
			// view. If the list is empty they get a null item.
			if (noOfListItems == 0)
			{
				entry.Create(-10, null, shopMode);				
			}
			else
			{
				if (i >= noOfListItems)
				{
					entry.Create(-10, (Item)itemList[0], shopMode);
				}
				else
				{
					entry.Create(i, (Item)itemList[i], shopMode);
				}
			}
			visibleListEntries.Add(entry);
		}
	}

	/// <summary>
	/// Rebinds the recycled rows to the items starting at startIndex. Each row is placed at its
	/// absolute list offset, (startIndex + i) * height, so the scroll camera's view decides what
	/// shows. Rows past the end of the list are parked at -1.
	/// </summary>
	private void InitEntries(int startIndex)
	{
		for (int i = 0; i < visibleListEntries.Count; i++)
		{
			ItemEntry entry = (ItemEntry)visibleListEntries[i];
			if (startIndex + i >= noOfListItems)
			{
				entry.SetPosition(-1.0f);
			}
			else
			{
				if (i >= noOfListItems)
				{
					entry.SetPosition(-10.0f);
				}
				else
				{
					entry.Assign((Item)itemList[startIndex + i], shopMode);
					entry.SetPosition((startIndex + i) * ItemEntry.GetHeight());
				}
			}
		}
	}
	
	/// <summary>
	/// Scroll camera callback. Remembering topIndex lets a purchase refresh the rows without
	/// jumping back to the top.
	/// </summary>
	public void CallbackTopIndexChange(int newTopIndex)
	{
		topIndex = newTopIndex;
		InitEntries(newTopIndex);
	}

	/// <summary>
	/// Clicks go in two steps. The first click on a row only updates the comparison header. A
	/// second click on the same row opens the buy or sell dialog. Input stays off until the
	/// dialog's callback runs.
	/// </summary>
	public void CallbackIndexClicked(int _clickedIndex)
	{
		clickedIndex = _clickedIndex;
		AdjustItemHeaderDisplay(clickedIndex);
		if (previouslyClickedIndex != clickedIndex)
		{
			previouslyClickedIndex = clickedIndex;
			return;
		}
		switch (shopMode)
		{
			case MODE_BUY:
				isInputActive = false;
				cursoredItem = (Item)itemList[clickedIndex];
				if (Char.GetGold() < cursoredItem.price)
				{
					mReg.game.dlgMessage.Show(mReg, "Info", "You can't afford this item.", GameConfiguration.COLOR_BLACK, CallbackCantAfford);
				}
				else
				{
					mReg.game.dlgYesNo.Show(mReg, "Query", "Buy " + cursoredItem.name + "?", CallbackConfirmBuy);
				}
				break;
			case MODE_SELL:
				if (noOfListItems == 0)
				{
					break;
				}
				cursoredItem = ((Item)itemList[clickedIndex]);
				isInputActive = false;
				mReg.game.dlgYesNo.Show(mReg, "Query", "Sell " + cursoredItem.name + "?", CallbackConfirmSell);
				break;
		}
	}
	
	/// <summary>
	/// Selling pays 30% of the price, using integer division. For example, a price of 95 gives 95 *
	/// 30 / 100 = 28 gold. The list is then fetched again because the inventory has shrunk.
	/// </summary>
	public void CallbackConfirmSell(int choice)
	{		
		if (choice == DlgYesNo.YES)
		{
			mReg.items.RemoveItemFromInventory(cursoredItem.type, cursoredItem.lvl);
			
			// Any exception from playing the sound is swallowed so the sale still completes.
			try
			{
				mReg.mgrSound.PlaySound(GameConfiguration.SOUND_CASH_REGISTER);
			}
			catch {}
			
			Char.IncGold(cursoredItem.price * 30 / 100);
			AdjustGoldDisplay();
			ResetList();
			AdjustItemHeaderDisplay(-1);
		}
		isInputActive = true;
	}
	
	public void CallbackCantAfford(int dummy)
	{
		isInputActive = true;
	}
	
	/// <summary>
	/// A purchase adds the item to the inventory. The buy catalog itself does not change, so the
	/// rows are only rebound at the current topIndex. If the header found a character who would
	/// improve, the player is offered to equip right away, and input stays off until that answer
	/// comes.
	/// </summary>
	public void CallbackConfirmBuy(int choice)
	{
		if (choice == DlgYesNo.YES)
		{
			Char.IncGold(-cursoredItem.price);
			mReg.items.AddItemToInventory(cursoredItem.type, cursoredItem.lvl);
			
			try
			{
				mReg.mgrSound.PlaySound(GameConfiguration.SOUND_CASH_REGISTER);
			}
			catch {}
			
			AdjustGoldDisplay();
			InitEntries(topIndex);
			
			if (charBetterItemCursored != null)
			{
				mReg.game.dlgYesNo.Show(mReg, "Query", "Equip " + charBetterItemCursored.GetFirstName() + " with item?", CallbackConfirmEquipAfterBuy);
			}
			else
			{
				isInputActive = true;
			}
		}
		else
		{
			isInputActive = true;
		}
	}
    
	public void CallbackConfirmEquipAfterBuy(int choice)
	{
		if (choice == DlgYesNo.YES)
		{
			EquipItem(charBetterItemCursored, cursoredItem);
			AdjustItemHeaderDisplay(clickedIndex);
		}
		isInputActive = true;
	}
    
	/// <summary>
	/// Anything already in the item's equipment slot goes back to the inventory and is unequipped
	/// first. The new item is then taken out of the inventory, where the purchase placed it, and
	/// equipped.
	/// </summary>
	private void EquipItem(Char chr, Item itemToEquip)
	{
		byte itemType = itemToEquip.type;
		if (chr.equipment[mReg.items.GetItemSlotForItemType(itemType)].type != 0)
		{
			mReg.items.AddItemToInventory(chr.equipment[mReg.items.GetItemSlotForItemType(itemType)].type, chr.equipment[mReg.items.GetItemSlotForItemType(itemType)].lvl);
			mReg.items.UnequipItem(chr, chr.equipment[mReg.items.GetItemSlotForItemType(itemType)].type, chr.equipment[mReg.items.GetItemSlotForItemType(itemType)].lvl);
		}
		if (itemToEquip != null)
		{
			mReg.items.RemoveItemFromInventory(itemToEquip.type, itemToEquip.lvl);
			mReg.items.EquipItem(chr, itemToEquip.type, itemToEquip.lvl);
		}		
	}
	
	/// <summary>
	/// Both the scroll list and the panel stop taking input while the dialog is open.
	/// CallbackConfirmSellAll turns both back on.
	/// </summary>
	private void SellAll()
	{
		if (noOfListItems == 0)
		{
			return;
		}
		mReg.game.isScrollListInputActive = false;
		isInputActive = false;
		mReg.game.dlgYesNo.Show(mReg, "Query", "Sell all unused standard items? (Legendary and rare items have to be sold individually.)", CallbackConfirmSellAll);
	}

	public void CallbackConfirmSellAll(int choice)
	{
		if (choice == DlgYesNo.YES)
		{
			try
			{
				mReg.mgrSound.PlaySound(GameConfiguration.SOUND_CASH_REGISTER);
			}
			catch {}
			
			// The items manager sells the inventory items of the current catalog and returns the
			// total gold, which is added in one step.
			Char.IncGold(mReg.items.SellAllInventoryItemsButLegendary(itemCatalogId));
			AdjustGoldDisplay();
			ResetList();
			AdjustItemHeaderDisplay(-1);
		}
		mReg.game.isScrollListInputActive = true;
		isInputActive = true;
	}

	/// <summary>
	/// The buyable level range follows the highest ally level. For the campaign with id "ski"
	/// (case-insensitive) the cap is 99 and the range spans up to 10 levels below the top. Other
	/// campaigns cap at 18 and span up to 5 below. Example: max level 20 in another campaign gives
	/// Max(1, 18 - 5) = 13 up to Min(18, 21) = 18.
	/// </summary>
	private FlexList GetBuyItems(byte itemCatalogId)
	{
		FlexList items;
		if (mReg.game.Cmp().GetId().ToLower().Equals("ski"))
		{
			items = mReg.items.GetBuyableItemsInLevelRange(Mathf.Max(1, Mathf.Min(mReg.allyPool.GetMaxLvl(), 99) - 10), Mathf.Min(99, mReg.allyPool.GetMaxLvl() + 1), itemCatalogId);			
		}
		else
		{ 
		   items = mReg.items.GetBuyableItemsInLevelRange(Mathf.Max(1, Mathf.Min(mReg.allyPool.GetMaxLvl(), 18) - 5), Mathf.Min(18, mReg.allyPool.GetMaxLvl() + 1), itemCatalogId);
		}
		return items;
	}
	
	private FlexList GetSellItems(byte itemCatalogId)
	{
		return mReg.items.GetAllInventoryItems(itemCatalogId);
	}
	
	private void AdjustGoldDisplay()
	{
		fontGold.SetText("Gold: " + Char.GetGold());
		fontGold.SetPosition(0.65f, 0.02f, -1.0f);
	}
	
	/// <summary>
	/// In sell mode this only shows the item count and ignores clickedIndex, so -1 is allowed
	/// there. In buy mode clickedIndex must be a valid list index. It also sets
	/// charBetterItemCursored, which CallbackConfirmBuy later reads to offer equipping.
	/// </summary>
	private void AdjustItemHeaderDisplay(int clickedIndex)
	{		
		if (shopMode == MODE_SELL)
		{
			fontItemComparison.SetText(noOfListItems + " unused items");
			fontItemComparison.SetPosition(fontItemComparison.GetCenterX(), 0.07f, -1.0f);
		}
		else
		{
			string infoText = string.Empty;
			// If the panel was not opened for one character, the items manager picks the ally who
			// would gain from the item. Otherwise the given character is always compared.
			if (charPanelCalledFor == null)
			{
				charBetterItemCursored = mReg.items.GetCharForItemImprovement(mReg.allyPool.GetChars(), (Item)itemList[clickedIndex]);
				if (charBetterItemCursored == null)
				{
					infoText = "No improvement";
					fontItemComparison.SetColorMaterial(GameConfiguration.COLOR_WHITE);
				}
				else
				{
					infoText = charBetterItemCursored.GetFirstName();
					infoText = infoText + " " + mReg.items.GetAttributeDeltaInfo(charBetterItemCursored, (Item)itemList[clickedIndex]);
				}
			}
			else
			{
				charBetterItemCursored = charPanelCalledFor;
				infoText = charBetterItemCursored.GetFirstName();
				string deltaInfo = mReg.items.GetAttributeDeltaInfo(charBetterItemCursored, (Item)itemList[clickedIndex]);
				if (deltaInfo.Length == 0)
				{
					deltaInfo = "- No improvement";
				}
				infoText = infoText + " " + deltaInfo;
			}
			fontItemComparison.SetText(infoText);
			fontItemComparison.SetPosition(fontItemComparison.GetCenterX(), 0.07f, -1.0f);
			if (charBetterItemCursored != null)
			{
				fontItemComparison.SetColorMaterial(mReg.items.GetAttributeDelatColor(charBetterItemCursored, (Item)itemList[clickedIndex]));
			}
		}
	}
	
	/// <summary>
	/// Cycles weapons, then armor, then accessories, then back to weapons. A catalog id that
	/// matches none of these leaves the list as it is.
	/// </summary>
	protected void ToggleButton()
	{
		if (itemCatalogId == Item.CATALOG_ID_ALL_ACCESSORIES)
		{
			SwitchToWeapons();
		}
		else if (itemCatalogId == wpnCatalogId)
		{
			SwitchToArmor();			
		}
		else if (itemCatalogId == armorCatalogId)
		{
			SwitchToAccessories();
		}
	}
	
	private void SwitchToWeapons()
	{
		tabItemType.SetFrameSequence(TAB_ITEM_TYPE_WEAPON);
		itemCatalogId = wpnCatalogId;
		ResetList();
	}

	private void SwitchToArmor()
	{
		tabItemType.SetFrameSequence(TAB_ITEM_TYPE_ARMOR);
		itemCatalogId = armorCatalogId;
		ResetList();
	}
	
	private void SwitchToAccessories()
	{
		tabItemType.SetFrameSequence(TAB_ITEM_TYPE_JEWLERY);
		itemCatalogId = Item.CATALOG_ID_ALL_ACCESSORIES;
		ResetList();
	}
		
	/// <summary>
	/// The early return skips refetching the list when the mode does not change. The tab frame is 0
	/// for buy and 1 for sell.
	/// </summary>
	protected void SwitchToBuyMode()
	{
		if (shopMode == MODE_BUY)
		{
			return;
		}
		shopMode = MODE_BUY;
		btnSellAll.SetActive(false);
		tabBuySell.SetFrameSequence(new int[] { 0 });
		ResetList();
	}
	
	protected void SwitchToSellMode()
	{
		if (shopMode == MODE_SELL)
		{
			return;
		}
		shopMode = MODE_SELL;
		btnSellAll.SetActive(true);
		tabBuySell.SetFrameSequence(new int[] { 1 });
		ResetList();
	}

	/// <summary>
	/// Fetches the list for the current mode and catalog, then resets scrolling to the top. It
	/// clears the selection so the next click only selects.
	/// </summary>
	public void ResetList()
	{
		switch (shopMode)
		{
			case MODE_BUY:
				itemList = GetBuyItems(itemCatalogId);
				break;
			
			case MODE_SELL:
				itemList = GetSellItems(itemCatalogId);
				break;
		}
		noOfListItems = itemList.Count;
		fontItemComparison.SetText(string.Empty);
		topIndex = 0;
		InitEntries(0);
		mReg.game.scrollListCamera.Reset(noOfListItems);
		previouslyClickedIndex = -1;
		if (shopMode == MODE_SELL)
		{
			AdjustItemHeaderDisplay(-1);
		}
	}

	/// <summary>
	/// Screen coordinates are scaled by the registry's factors. Input.mousePosition counts y upward
	/// from the bottom of the screen.
	/// </summary>
	private void Update()
	{	
		if (!isInputActive)
		{
			return;
		}
		if (MouseController.IsButtonReleased())
		{
			if (tabItemType.HitTest(Input.mousePosition))
			{
				// The item-type tab is split by height: at or above the upper threshold it picks
				// weapons, at or below the lower threshold it picks accessories, and between them
				// armor.
				if (Input.mousePosition.y >= 668.0f * mReg.scaleY)
				{
					SwitchToWeapons();
				}
				else
				{
					if (Input.mousePosition.y <= 486.0f * mReg.scaleY)
					{
						SwitchToAccessories();
					}
					else
					{
						SwitchToArmor();
					}
				}
			}
			
			if (tabBuySell.HitTest(Input.mousePosition))
			{
				// The buy/sell tab is split by x. The left part picks buy and the rest picks sell.
				if (Input.mousePosition.x <= 222.0f * mReg.scaleX)
				{
					SwitchToBuyMode();
				}
				else
				{
					SwitchToSellMode();
				}
			}
			
			// The right button check closes the panel, the left one cycles the item type, and Sell
			// all is only honoured in sell mode. These are checked in that order, so at most one
			// of them acts per release.
			if (mReg.game.IsRightButtonPressed(Input.mousePosition))
			{
				ReturnResult(-1);
			}
			else
			{
				if (mReg.game.IsLeftButtonPressed(Input.mousePosition))
				{
					ToggleButton();
				}
				else
				{
					if (btnSellAll.HitTest(Input.mousePosition) && shopMode == MODE_SELL)
					{
						SellAll();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The scroll camera is turned off before the panel hides and control goes back to the caller.
	/// </summary>
	private void ReturnResult(int result)
	{
		mReg.game.scrollListCamera.SetActive(false);
		gameObject.SetActive(false);
		callInputHandler(result);
	}
}

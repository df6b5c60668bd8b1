/*
 * Shows one character's four equipment slots (weapon, armor, amulet and ring) as the inventory tab
 * of the character panel. Show builds the slot sprites, texts and three buttons once, and
 * InitEntriesDerived fills them from the character on every call. DetermineEquippedItems must run
 * before the filling, because it loads the item and count fields that the filling reads. Clicking
 * a slot or Shop hides this panel and opens the equipping or merchant panel; that panel's callback
 * re-reads the character and reactivates this one. Optimize and Unequip all change the equipment
 * in place and redraw at once, and CanChangeEquipment gates slot clicks and both of these buttons.
 */
using UnityEngine;

public class PanelCharacterInv : PanelCharacters
{

	/// <summary>
	/// Screen-relative layout: the COL_1 and ROW_ values anchor each slot background, and the rows
	/// are 0.12 apart; e.g. the weapon row is at (0.13, 0.16) and the ring row at (0.13, 0.52).
	/// </summary>
	private const float COL_1						= 0.13f;
	private const float COL_2						= 0.3f;
	private const float ROW_1						= 0.16f;
	private const float ROW_2						= 0.28f;
	private const float ROW_3						= 0.40f;
	private const float ROW_4						= 0.52f;

	/// <summary>
	/// The offsets place each slot's parts relative to its anchor; e.g. the weapon icon sits at
	/// (0.143, 0.166) and the weapon's unequipped count at (0.25, 0.238).
	/// </summary>
	private const float ICON_X_OFFSET				= 0.013f;
	private const float ICON_Y_OFFSET				= 0.006f;
	private const float UNEQUIP_X_OFFSET			= 0.12f;
	private const float UNEQUIP_Y_OFFSET			= 0.078f;
	private const float NAME_Y_OFFSET				= 0.02f;
	private const float ATTRIB_Y_OFFSET				= 0.06f;

	/// <summary>
	/// Text shown in place of an item name when the slot's item lookup gave null.
	/// </summary>
	private static string ITEM_NONE						= "None";

	private Button btnOptimize;
	private Button btnShop;
	private Button btnRemoveAll;

	private ScreenSprite bgWeapon;
	private ScreenSprite bgArmor;
	private ScreenSprite bgAmulet;
	private ScreenSprite bgRing;
	private ScreenSprite iconWeapon;
	private ScreenSprite iconArmor;
	private ScreenSprite iconAmulet;
	private ScreenSprite iconRing;
	private FontBasic fontNoUnequippedWeapons;
	private FontBasic fontNoUnequippedArmor;
	private FontBasic fontNoUnequippedAmulet;
	private FontBasic fontNoUnequippedRing;
	private FontBasic fontWeaponName;
	private FontBasic fontArmorName;
	private FontBasic fontAmuletName;
	private FontBasic fontRingName;
	private FontBasic fontWeaponAttributes;
	private FontBasic fontArmorAttributes;
	private FontBasic fontAmuletAttributes;
	private FontBasic fontRingAttributes;
	
	/// <summary>
	/// Set by DetermineEquippedItems from the character's equipment entries; a null one makes the
	/// slot show a catalog icon and ITEM_NONE.
	/// </summary>
	private Item itemWeapon;
	private Item itemArmor;
	private Item itemAmulet;
	private Item itemRing;
	/// <summary>
	/// Number of unequipped items in each slot's catalog, shown beside the slot for allies only.
	/// </summary>
	private int noUnequippedWeapons;
	private int noUnequippedArmor;
	private int noUnequippedAmulet;
	private int noUnequippedRing;

	/// <summary>
	/// Set after the first Show, so the parts are created once and reused for every later
	/// character.
	/// </summary>
	private bool flagSubInitialized;

	/// <summary>
	/// Calls base Show first, then creates this tab's parts only on the first call, and refills
	/// them for chr on every call.
	/// </summary>
	public void Show(SystemRegistry reg, Char chr, FlexList _ringVector, GUICallbackDelegate callbackFunction)
	{
		base.Show(reg, chr, _ringVector, callbackFunction);
		tabCharacter.SetFrameSequence(PanelCharacters.TAB_INV);
		if (!flagSubInitialized)
		{
			this.CreateEntriesDerived();
			flagSubInitialized = true;
		}
		this.InitEntriesDerived(chr);
		
	}

	/// <summary>
	/// Creates the slot parts in the fixed row order weapon, armor, amulet, ring. Each part is
	/// parented to the panel's GameObject so it is shown, hidden and moved with the panel.
	/// Backgrounds use z -0.5, while icons, texts and buttons use POS_Z_FRONT_UI.
	/// </summary>
	private void CreateEntriesDerived()
	{
		this.bgWeapon = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "equip_bg.png");
		this.bgWeapon.transform.parent = base.gameObject.transform;
		this.bgWeapon.SetPosition(PanelCharacterInv.COL_1, PanelCharacterInv.ROW_1, -0.5f);

		this.bgArmor = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "equip_bg.png");
		this.bgArmor.transform.parent = base.gameObject.transform;
		this.bgArmor.SetPosition(PanelCharacterInv.COL_1, PanelCharacterInv.ROW_2, -0.5f);

		this.bgAmulet = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "equip_bg.png");
		this.bgAmulet.transform.parent = base.gameObject.transform;
		this.bgAmulet.SetPosition(PanelCharacterInv.COL_1, PanelCharacterInv.ROW_3, -0.5f);

		this.bgRing = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "equip_bg.png");
		this.bgRing.transform.parent = base.gameObject.transform;
		this.bgRing.SetPosition(PanelCharacterInv.COL_1, PanelCharacterInv.ROW_4, -0.5f);

		// Icons come from the items.png sheet; InitEntriesDerived picks the frame later with
		// ReplaceFirstFrame.
		this.iconWeapon = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 4, 10, "items.png", 1.00f);
		this.iconWeapon.transform.parent = base.gameObject.transform;
		this.iconWeapon.SetPosition(PanelCharacterInv.COL_1 + PanelCharacterInv.ICON_X_OFFSET, 
		                            PanelCharacterInv.ROW_1 + PanelCharacterInv.ICON_Y_OFFSET, Constants.POS_Z_FRONT_UI);

		this.iconArmor = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 4, 10, "items.png", 1.00f);
		this.iconArmor.transform.parent = base.gameObject.transform;
		this.iconArmor.SetPosition(PanelCharacterInv.COL_1 + PanelCharacterInv.ICON_X_OFFSET, 
		                           PanelCharacterInv.ROW_2 + PanelCharacterInv.ICON_Y_OFFSET, Constants.POS_Z_FRONT_UI);

		this.iconAmulet = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 4, 10, "items.png", 1.00f);
		this.iconAmulet.transform.parent = base.gameObject.transform;
		this.iconAmulet.SetPosition(PanelCharacterInv.COL_1 + PanelCharacterInv.ICON_X_OFFSET, 
		                            PanelCharacterInv.ROW_3 + PanelCharacterInv.ICON_Y_OFFSET, Constants.POS_Z_FRONT_UI);

		this.iconRing = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 4, 10, "items.png", 1.00f);
		this.iconRing.transform.parent = base.gameObject.transform;
		this.iconRing.SetPosition(PanelCharacterInv.COL_1 + PanelCharacterInv.ICON_X_OFFSET, 
		                          PanelCharacterInv.ROW_4 + PanelCharacterInv.ICON_Y_OFFSET, Constants.POS_Z_FRONT_UI);

		// Count texts at scale 0.8 in white; they stay empty for non-allies and for an impossible
		// weapon or armor slot.
		this.fontNoUnequippedWeapons = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 0.8f);
		this.fontNoUnequippedWeapons.transform.parent = base.gameObject.transform;
		this.fontNoUnequippedWeapons.SetColorMaterial(GameConfiguration.COLOR_WHITE);
		this.fontNoUnequippedWeapons.SetPosition(PanelCharacterInv.COL_1 + PanelCharacterInv.UNEQUIP_X_OFFSET, 
		                                         PanelCharacterInv.ROW_1 + PanelCharacterInv.UNEQUIP_Y_OFFSET, Constants.POS_Z_FRONT_UI);
		
		this.fontNoUnequippedArmor = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 0.8f);
		this.fontNoUnequippedArmor.transform.parent = base.gameObject.transform;
		this.fontNoUnequippedArmor.SetColorMaterial(GameConfiguration.COLOR_WHITE);
		this.fontNoUnequippedArmor.SetPosition(PanelCharacterInv.COL_1 + PanelCharacterInv.UNEQUIP_X_OFFSET, 
		                                       PanelCharacterInv.ROW_2 + PanelCharacterInv.UNEQUIP_Y_OFFSET, Constants.POS_Z_FRONT_UI);
		
		this.fontNoUnequippedAmulet = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 0.8f);
		this.fontNoUnequippedAmulet.transform.parent = base.gameObject.transform;
		this.fontNoUnequippedAmulet.SetColorMaterial(GameConfiguration.COLOR_WHITE);
		this.fontNoUnequippedAmulet.SetPosition(PanelCharacterInv.COL_1 + PanelCharacterInv.UNEQUIP_X_OFFSET, 
		                                        PanelCharacterInv.ROW_3 + PanelCharacterInv.UNEQUIP_Y_OFFSET, Constants.POS_Z_FRONT_UI);
		
		this.fontNoUnequippedRing = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 0.8f);
		this.fontNoUnequippedRing.transform.parent = base.gameObject.transform;
		this.fontNoUnequippedRing.SetColorMaterial(GameConfiguration.COLOR_WHITE);
		this.fontNoUnequippedRing.SetPosition(PanelCharacterInv.COL_1 + PanelCharacterInv.UNEQUIP_X_OFFSET, 
		                                      PanelCharacterInv.ROW_4 + PanelCharacterInv.UNEQUIP_Y_OFFSET, Constants.POS_Z_FRONT_UI);

		// Name texts sit at COL_2, 0.02 below the row; SetItemColor sets their color per item.
		this.fontWeaponName = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.00f);
		this.fontWeaponName.transform.parent = base.gameObject.transform;
		this.fontWeaponName.SetPosition(PanelCharacterInv.COL_2,
		                                PanelCharacterInv.ROW_1 + PanelCharacterInv.NAME_Y_OFFSET, Constants.POS_Z_FRONT_UI);
		
		this.fontArmorName = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.00f);
		this.fontArmorName.transform.parent = base.gameObject.transform;
		this.fontArmorName.SetPosition(PanelCharacterInv.COL_2,
		                               PanelCharacterInv.ROW_2 + PanelCharacterInv.NAME_Y_OFFSET, Constants.POS_Z_FRONT_UI);
		
		this.fontAmuletName = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.00f);
		this.fontAmuletName.transform.parent = base.gameObject.transform;
		this.fontAmuletName.SetPosition(PanelCharacterInv.COL_2,
		                                PanelCharacterInv.ROW_3 + PanelCharacterInv.NAME_Y_OFFSET, Constants.POS_Z_FRONT_UI);
		
		this.fontRingName = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.00f);
		this.fontRingName.transform.parent = base.gameObject.transform;
		this.fontRingName.SetPosition(PanelCharacterInv.COL_2,
		                              PanelCharacterInv.ROW_4 + PanelCharacterInv.NAME_Y_OFFSET, Constants.POS_Z_FRONT_UI);

		// Attribute texts sit 0.06 below the row, 0.04 under the names, and show GetItemInfo for
		// the item.
		this.fontWeaponAttributes = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.00f);
		this.fontWeaponAttributes.transform.parent = base.gameObject.transform;
		this.fontWeaponAttributes.SetPosition(PanelCharacterInv.COL_2,
		                                      PanelCharacterInv.ROW_1 + PanelCharacterInv.ATTRIB_Y_OFFSET, Constants.POS_Z_FRONT_UI);
		
		this.fontArmorAttributes = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.00f);
		this.fontArmorAttributes.transform.parent = base.gameObject.transform;
		this.fontArmorAttributes.SetPosition(PanelCharacterInv.COL_2,
		                                     PanelCharacterInv.ROW_2 + PanelCharacterInv.ATTRIB_Y_OFFSET, Constants.POS_Z_FRONT_UI);
		
		this.fontAmuletAttributes = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.00f);
		this.fontAmuletAttributes.transform.parent = base.gameObject.transform;
		this.fontAmuletAttributes.SetPosition(PanelCharacterInv.COL_2,
		                                      PanelCharacterInv.ROW_3 + PanelCharacterInv.ATTRIB_Y_OFFSET, Constants.POS_Z_FRONT_UI);
		
		this.fontRingAttributes = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.00f);
		this.fontRingAttributes.transform.parent = base.gameObject.transform;
		this.fontRingAttributes.SetPosition(PanelCharacterInv.COL_2,
		                                    PanelCharacterInv.ROW_4 + PanelCharacterInv.ATTRIB_Y_OFFSET, Constants.POS_Z_FRONT_UI);
		// The three buttons are made active only for ally characters in the pool, at the end of
		// InitEntriesDerived.
		this.btnOptimize = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_large.png", 1.00f);
		this.btnOptimize.SetText("Optimize");
		this.btnOptimize.transform.parent = base.gameObject.transform;
		this.btnOptimize.SetPosition(0.191f,
		                             0.68f, Constants.POS_Z_FRONT_UI);
		this.btnShop = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_large.png", 1.00f);
		this.btnShop.SetText("Shop");
		this.btnShop.transform.parent = base.gameObject.transform;
		this.btnShop.SetPosition(PanelCharacterInv.ROW_4,
		                         0.68f, Constants.POS_Z_FRONT_UI);

		this.btnRemoveAll = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_large.png", 1.00f);
		this.btnRemoveAll.SetText("Unequip all");
		this.btnRemoveAll.transform.parent = base.gameObject.transform;
		this.btnRemoveAll.SetPosition(this.btnRemoveAll.GetCenterX(),
		                              0.796f, Constants.POS_Z_FRONT_UI);
	}

	/// <summary>
	/// Redraws all four slots and the buttons for chr. The button handlers and both callbacks call
	/// it again after each change.
	/// </summary>
	protected override void InitEntriesDerived(Char chr)
	{
		// Must come first: every slot below reads the item and count fields that this call sets.
		this.DetermineEquippedItems(chr);

		// Weapon
		if (this.itemWeapon == null)
		{
			// With no weapon item, the icon falls back to the frame for the character's weapon
			// catalog.
			this.iconWeapon.ReplaceFirstFrame(ItemSpec.GetFrameForCatalogId(chr.GetWpnCatalogId()));
		}
		else
		{
			this.iconWeapon.ReplaceFirstFrame(ItemSpec.GetFrameForItemType(this.itemWeapon.type));
		}
		// A character with no weapon catalog shows a white "*** Impossible ***" with no attributes
		// or count, and CanChangeEquipment refuses clicks on this slot.
		if (chr.GetWpnCatalogId() == Item.CATALOG_ID_NONE)
		{ // Weapon slot is empty
			this.fontWeaponName.SetText("*** Impossible ***");
			this.fontWeaponName.SetColorMaterial(GameConfiguration.COLOR_WHITE);
			this.fontWeaponAttributes.SetText(string.Empty);
			this.fontNoUnequippedWeapons.SetText(string.Empty);
		}
		else
		{ // Weapon slot is filled
			// The count is shown only to allies, the only characters CanChangeEquipment lets
			// equip.
			if (chr.IsAlly())
			{ 
				this.fontNoUnequippedWeapons.SetText(string.Empty + noUnequippedWeapons);
			}
			else
			{ 
				this.fontNoUnequippedWeapons.SetText(string.Empty);
			}
			mReg.items.SetItemColor(this.itemWeapon, this.fontWeaponName);
			// The name falls back to ITEM_NONE when the catalog exists but the item lookup gave
			// null.
			this.fontWeaponName.SetText(this.itemWeapon == null ? PanelCharacterInv.ITEM_NONE : this.itemWeapon.name);
			this.fontWeaponAttributes.SetText(mReg.items.GetItemInfo(this.itemWeapon));
		}

		// Armor
		if (this.itemArmor == null)
		{
			this.iconArmor.ReplaceFirstFrame(ItemSpec.GetFrameForCatalogId(chr.GetArmorCatalogId()));
		}
		else
		{
			this.iconArmor.ReplaceFirstFrame(ItemSpec.GetFrameForItemType(this.itemArmor.type));
		}
		// Same rules as the weapon slot, using the armor catalog.
		if (chr.GetArmorCatalogId() == Item.CATALOG_ID_NONE)
		{ // Armor slot is empty
			this.fontArmorName.SetText("*** Impossible ***");
			this.fontArmorName.SetColorMaterial(GameConfiguration.COLOR_WHITE);
			this.fontArmorAttributes.SetText(string.Empty);
			this.fontNoUnequippedArmor.SetText(string.Empty);
		}
		else
		{ // Armor slot is filled
			if (chr.IsAlly())
			{ 
				this.fontNoUnequippedArmor.SetText(string.Empty + noUnequippedArmor);
			}
			else
			{ 
				this.fontNoUnequippedArmor.SetText(string.Empty);
			}
			mReg.items.SetItemColor(this.itemArmor, this.fontArmorName);
			this.fontArmorName.SetText(this.itemArmor == null ? PanelCharacterInv.ITEM_NONE : this.itemArmor.name);
			this.fontArmorAttributes.SetText(mReg.items.GetItemInfo(this.itemArmor));
		}

		// Amulet
		if (this.itemAmulet == null)
		{
			// Amulets and rings use one fixed catalog for every character, so these slots have no
			// impossible case and always fill name, count and attributes.
			this.iconAmulet.ReplaceFirstFrame(ItemSpec.GetFrameForCatalogId(Item.CATALOG_ID_AMULETS));
		}
		else
		{
			this.iconAmulet.ReplaceFirstFrame(ItemSpec.GetFrameForItemType(this.itemAmulet.type));
		}
		if (chr.IsAlly())
		{ 
			this.fontNoUnequippedAmulet.SetText(string.Empty + noUnequippedAmulet);
		}
		else
		{ 
			this.fontNoUnequippedAmulet.SetText(string.Empty);
		}
		mReg.items.SetItemColor(this.itemAmulet, this.fontAmuletName);
		this.fontAmuletName.SetText(this.itemAmulet == null ? PanelCharacterInv.ITEM_NONE : this.itemAmulet.name);
		this.fontAmuletAttributes.SetText(mReg.items.GetItemInfo(this.itemAmulet));
		
		// Ring
		if (this.itemRing == null)
		{
			this.iconRing.ReplaceFirstFrame(ItemSpec.GetFrameForCatalogId(Item.CATALOG_ID_RINGS));
		}
		else
		{
			this.iconRing.ReplaceFirstFrame(ItemSpec.GetFrameForItemType(this.itemRing.type));
		}
		if (chr.IsAlly())
		{ 
			this.fontNoUnequippedRing.SetText(string.Empty + noUnequippedRing);
		}
		else
		{ 
			this.fontNoUnequippedRing.SetText(string.Empty);
		}
		mReg.items.SetItemColor(this.itemRing, this.fontRingName);
		this.fontRingName.SetText(this.itemRing == null ? PanelCharacterInv.ITEM_NONE : this.itemRing.name);
		this.fontRingAttributes.SetText(mReg.items.GetItemInfo(this.itemRing));

		// Buttons
		if (chr.IsAlly() && chr.IsInPool())
		{
			// The buttons need an ally who is in the pool; otherwise all three are hidden.
			// OnClicked also checks IsInPool for each button.
			this.btnOptimize.SetActive(true);
			this.btnRemoveAll.SetActive(true);
			this.btnShop.SetActive(true);
		}
		else
		{
			this.btnOptimize.SetActive(false);
			this.btnRemoveAll.SetActive(false);
			this.btnShop.SetActive(false);
		}
	}

	/// <summary>
	/// Tests the click against each slot background and then each button. The slot tests do not
	/// return, so the tests below still run for the same click.
	/// </summary>
	protected override void OnClicked(Vector3 mousePosition)
	{

		if (this.bgWeapon.HitTest(mousePosition))
		{ // Weapon slot clicked
			// If the change is allowed, the panel hides itself and passes control to the equipping
			// panel with the slot's catalog id; CallbackPanelItemEquipping brings this panel back.
			if (this.CanChangeEquipment(this.charPanelCalledFor, Constants.INV_CURSOR_WEAPON))
			{
				base.gameObject.SetActive(false);
				mReg.game.panelItemEquipping.Show(mReg, 
				                                  this.charPanelCalledFor, 
				                                  this.GetSelectedItemCatalogId(this.charPanelCalledFor, Constants.INV_CURSOR_WEAPON),
				                                  this.CallbackPanelItemEquipping);
			}
		}
		if (this.bgArmor.HitTest(mousePosition))
		{ // Armor slot clicked
			if (this.CanChangeEquipment(this.charPanelCalledFor, Constants.INV_CURSOR_ARMOR))
			{
				base.gameObject.SetActive(false);
				mReg.game.panelItemEquipping.Show(mReg, 
				                                  this.charPanelCalledFor, 
				                                  this.GetSelectedItemCatalogId(this.charPanelCalledFor, Constants.INV_CURSOR_ARMOR),
				                                  this.CallbackPanelItemEquipping);
			}
		}
		if (this.bgAmulet.HitTest(mousePosition))
		{ // Amulet slot clicked
			if (this.CanChangeEquipment(this.charPanelCalledFor, Constants.INV_CURSOR_AMULET))
			{
				base.gameObject.SetActive(false);
				mReg.game.panelItemEquipping.Show(mReg, 
				                                  this.charPanelCalledFor, 
				                                  this.GetSelectedItemCatalogId(this.charPanelCalledFor, Constants.INV_CURSOR_AMULET),
				                                  this.CallbackPanelItemEquipping);
			}
		}
		if (this.bgRing.HitTest(mousePosition))
		{ // Ring slot clicked
			if (this.CanChangeEquipment(this.charPanelCalledFor, Constants.INV_CURSOR_RING))
			{
				base.gameObject.SetActive(false);
				mReg.game.panelItemEquipping.Show(mReg, 
				                                  this.charPanelCalledFor, 
				                                  this.GetSelectedItemCatalogId(this.charPanelCalledFor, Constants.INV_CURSOR_RING),
				                                  this.CallbackPanelItemEquipping);
			}
		}


		// CanChangeEquipment is asked with INV_CURSOR_ALL, which matches neither the weapon nor
		// the armor check, so only ally and pool status are tested.
		if (this.btnOptimize.HitTest(mousePosition) && this.charPanelCalledFor.IsInPool())
		{ 
			if (this.CanChangeEquipment(this.charPanelCalledFor, Constants.INV_CURSOR_ALL))
			{
				// The click sound is wrapped in an empty catch so a sound failure never stops the
				// action.
				try	{ mReg.mgrSound.PlaySound(GameConfiguration.SOUND_BTN_CLICK); } catch {}
				mReg.items.Optimize(this.charPanelCalledFor);
				// The panel stays open, so the slots are redrawn at once from the changed
				// equipment.
				this.InitEntriesDerived(this.charPanelCalledFor);
			}
			else
			{ // Impossible to remove items because of function 'CanChangeEquipment'
				// A refusal ends the handler, so no other button is tested for this click.
				return;
			}
		}

		if (this.btnRemoveAll.HitTest(mousePosition) && this.charPanelCalledFor.IsInPool())
		{ 
			if (this.CanChangeEquipment(this.charPanelCalledFor, Constants.INV_CURSOR_ALL))
			{
				try	{ mReg.mgrSound.PlaySound(GameConfiguration.SOUND_BTN_CLICK); } catch {}
				mReg.items.UnequipAll(this.charPanelCalledFor);
				this.InitEntriesDerived(this.charPanelCalledFor);
			}
			else
			{ // Impossible to remove items because of function 'CanChangeEquipment'
				return;
			}
		}

		if (this.btnShop.HitTest(mousePosition) && this.charPanelCalledFor.IsInPool())
		{ 
			// Shopping is allowed only in a camp scenario; elsewhere a message box appears and
			// nothing else happens.
			if (!mReg.cmps.IsCampScenario(mReg.sm.GetScenId()))
			{
				mReg.game.ShowMessageBox(Constants.MSG_BOX_INFO, Constants.MSG_CANT_SHOP, null);
				return;
			}
			try	{ mReg.mgrSound.PlaySound(GameConfiguration.SOUND_BTN_CLICK); } catch {}
			this.gameObject.SetActive(false);
			// The merchant receives the character's weapon and armor catalog ids, and
			// CallbackPanelItemMarket restores this panel.
			mReg.game.panelItemMerchant.Show(mReg, 
			                                 this.charPanelCalledFor.GetWpnCatalogId(), 
			                                 this.charPanelCalledFor.GetArmorCatalogId(), 
			                                 this.charPanelCalledFor,
			                                 this.CallbackPanelItemMarket);
			return;
		}
	}

	/// <summary>
	/// The argument is ignored. Base and derived entries are both refilled from the character
	/// before the panel is made active again, so it does not reappear with old values.
	/// </summary>
	public void CallbackPanelItemMarket(int dummy)
	{
		this.InitEntries(this.charPanelCalledFor);
		this.InitEntriesDerived(this.charPanelCalledFor);
		this.gameObject.SetActive(true);
	}

	
	/// <summary>
	/// Same steps as CallbackPanelItemMarket, used when the equipping panel returns.
	/// </summary>
	public void CallbackPanelItemEquipping(int dummy)
	{
		this.InitEntries(this.charPanelCalledFor);
		this.InitEntriesDerived(this.charPanelCalledFor);
		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// Returns whether chr may change the slot at cursorPos. A weapon or armor slot whose catalog
	/// is CATALOG_ID_NONE is refused with no message. After that a non-ally gets the ally-only
	/// message, and a character outside the pool gets the pool-only message. The checks run in that
	/// order, so at most one message box appears.
	/// </summary>
	public bool CanChangeEquipment(Char chr, int cursorPos)
	{
	
		if 			(cursorPos == Constants.INV_CURSOR_WEAPON	&& chr.GetWpnCatalogId() == Item.CATALOG_ID_NONE)
		{
			return false;
		}

		else if 	(cursorPos == Constants.INV_CURSOR_ARMOR	&& chr.GetArmorCatalogId() == Item.CATALOG_ID_NONE)
		{
			return false;
		}

		if (!chr.IsAlly())
		{ // only ally chrs are allowed to equip
			mReg.game.ShowMessageBox(Constants.MSG_BOX_INFO, Constants.MSG_EQUIP_ALLY_CHRS_ONLY, null);
			return false;
		}
		
		if (!chr.IsInPool())
		{ // only chrs in the pool are allowed to equip, not chrs who are in parties
			mReg.game.ShowMessageBox(Constants.MSG_BOX_INFO, Constants.MSG_EQUIP_POOL_CHRS_ONLY, null);
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Reads equipment entries 0 to 3 as weapon, armor, amulet and ring, matching the slot rows.
	/// Counts use the character's own weapon and armor catalogs, but the shared amulet and ring
	/// catalogs.
	/// </summary>
	private void DetermineEquippedItems(Char chr)
	{
		this.itemWeapon = mReg.items.GetItem(chr.equipment[0].type, chr.equipment[0].lvl);
		this.itemArmor = mReg.items.GetItem(chr.equipment[1].type, chr.equipment[1].lvl);
		this.itemAmulet = mReg.items.GetItem(chr.equipment[2].type, chr.equipment[2].lvl);
		this.itemRing = mReg.items.GetItem(chr.equipment[3].type, chr.equipment[3].lvl);

		this.noUnequippedWeapons = mReg.items.GetNoOfUnequipedItems(chr.GetWpnCatalog());
		this.noUnequippedArmor = mReg.items.GetNoOfUnequipedItems(chr.GetArmorCatalog());
		this.noUnequippedAmulet = mReg.items.GetNoOfUnequipedItems(Item.CATALOG[Item.CATALOG_ID_AMULETS]);
		this.noUnequippedRing = mReg.items.GetNoOfUnequipedItems(Item.CATALOG[Item.CATALOG_ID_RINGS]);
	}

	/// <summary>
	/// Maps a slot cursor to the catalog the equipping panel should list. Weapon and armor depend
	/// on the character, amulet and ring are fixed, and any other value, including INV_CURSOR_ALL,
	/// gives CATALOG_ID_NONE.
	/// </summary>
	private byte GetSelectedItemCatalogId(Char chr, int cursorPos)
	{
		switch (cursorPos)
		{
		case Constants.INV_CURSOR_WEAPON:
			return chr.GetWpnCatalogId();
		case Constants.INV_CURSOR_ARMOR:
			return chr.GetArmorCatalogId();
		case Constants.INV_CURSOR_AMULET:
			return Item.CATALOG_ID_AMULETS;
		case Constants.INV_CURSOR_RING:
			return Item.CATALOG_ID_RINGS;
		default:
			return Item.CATALOG_ID_NONE;
		}
	}
}

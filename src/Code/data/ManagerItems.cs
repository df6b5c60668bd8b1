/*
 * Keeps the party's unequipped items as compact type and level pairs and builds full Item objects
 * from ItemSpec only when they are needed. Random drops come from GetRandomItem and the per-slot
 * type pickers, and save data is read and written through LoadInventoryItems and
 * SaveInventoryItems in the same field order. Equipping and unequipping write a character's
 * equipment slot and add or subtract each of the item's stats. Optimize strips the four slots into
 * the inventory and then re-equips the best candidates, using GetItemQuality as the common score.
 * Selling, sorting, colour and text helpers all read the same inventory list.
 */
using System;
using System.Collections;
using System.IO;

public class ManagerItems
{
    //
    // PRIVATE Members
    //
    private const int PROBABILITY_RARE_ITEM = 1; // percentage of chances a member will drop a rare item

    /// <summary>
    /// Registry used to read the current campaign id, reach the items manager and look up class
    /// templates.
    /// </summary>
    private SystemRegistry mReg;

    // store only type and level; construct Item instances on demand
    private FlexList inventory;

    //
    // Constructors
    //

    public ManagerItems(SystemRegistry reg) {
        mReg = reg;
        // Entries are MiniItem pairs kept in insertion order, and the same type and level can
        // appear more than once.
        inventory = new FlexList();
    }

    //
    // PUBLIC Methods
    //

    public Item GetItem(byte itemType, byte itemLvl) {
        // Each caller in this class turns a stored pair into an Item through this single lookup.
        return ItemSpec.GetItem(itemType, itemLvl);
    }

    /// <summary>
    /// Picks a drop tier, then a type within that tier's id range, then a level; chrKilled may be
    /// null, which keeps the base odds.
    /// </summary>
    public Item GetRandomItem(Char chrKilled, int lowLvl, int highLvl) {
        int type = 0;

        // Base odds are 2 percent for a unique item and 0 for a legendary one.
        int probabilityMagicItem = 2;
        int probabilityLegendaryItem = 0;
        if (chrKilled != null && chrKilled.GetEliteLvl() > 0) {
            // For an elite level of 3, the unique chance becomes 27 percent and the legendary
            // chance 3 percent; the % 100 keeps the base inside 0 to 99.
            probabilityMagicItem = (chrKilled.GetEliteLvl() % 100) * 9;
            probabilityLegendaryItem = chrKilled.GetEliteLvl() % 100;
        }

        // The legendary roll is made first, and the unique roll is a separate second draw only
        // when it fails, so the two chances are not added together.
        if (Randomizer.getInt(1, 100) <= probabilityLegendaryItem) {
            type = Randomizer.getInt(Item.LEGENDARY_ITEMS_MIN_ID, Item.LEGENDARY_ITEMS_MAX_ID);
        } else if (Randomizer.getInt(1, 100) <= probabilityMagicItem) {
            type = Randomizer.getInt(Item.UNIQUE_ITEMS_MIN_ID, Item.UNIQUE_ITEMS_MAX_ID);
        } else {
            type = Randomizer.getInt(1, Item.STANDARD_ITEMS_MAX_ID);
        }

        // Both bounds are passed straight to the randomizer, so callers choose the range; results
        // below 1 are raised to 1.
        int level = Randomizer.getInt(lowLvl, highLvl);
        if (level < 1)
            level = 1;

        // The upper level cap is skipped when the campaign id is "ski", compared without regard to
        // case.
        if ((level > ItemSpec.ITEM_MAX_LEVEL) && (!mReg.game.Cmp().GetId().ToLower().Equals("ski"))) {
            level = ItemSpec.ITEM_MAX_LEVEL;
        }

        // The casts keep only the low 8 bits, so type and level must fit in 0 to 255 to reach
        // GetItem unchanged.
        return GetItem((byte)type, (byte)level);
    }

    /// <summary>
    /// The character's weapon catalog row holds at least three types, and columns 0 and 1 are the
    /// ordinary picks.
    /// </summary>
    public byte GetRandomWpnType(Char chr) {
        byte catalogId = chr.GetWpnCatalogId();

        // get either normal or magic
        byte type = Item.CATALOG[catalogId][Randomizer.getInt(0, 1)];

        // possibly change a normal item by a magic
        if (!chr.IsAlly() && (Randomizer.getInt(1, 100) <= (PROBABILITY_RARE_ITEM + (chr.GetLvl() / 2) + GameOptions.difficulty)))
            type = Item.CATALOG[catalogId][2];

        // Allies never get the upgrade to column 2; for a level 10 enemy at difficulty 2 the
        // chance is 1 + 5 + 2 = 8 percent, and odd levels round down.
        return type;
    }

    /// <summary>
    /// Follows the same scheme as GetRandomWpnType but uses the armor catalog row.
    /// </summary>
    public byte GetRandomArmorType(Char chr) {
        byte catalogId = chr.GetArmorCatalogId();

        // get either normal or magic
        byte type = Item.CATALOG[catalogId][Randomizer.getInt(0, 1)];

        // possibly change a normal item by a magic
        if (!chr.IsAlly() && (Randomizer.getInt(1, 100) <= (PROBABILITY_RARE_ITEM + (chr.GetLvl() / 2) + GameOptions.difficulty)))
            type = Item.CATALOG[catalogId][2];

        // The rare column 2 is returned only after the same ally-excluded roll as for weapons.
        return type;
    }

    public byte GetRandomAmuletType(Char chr) {
        // Amulets use a fixed catalog row rather than one taken from the character.
        byte catalogId = Item.CATALOG_ID_AMULETS;
        // Here three columns, 0 to 2, are the ordinary picks, unlike the two used for weapons and
        // armor.
        byte type = Item.CATALOG[catalogId][Randomizer.getInt(0, 2)];
        if (!chr.IsAlly() && (Randomizer.getInt(1, 100) <= (PROBABILITY_RARE_ITEM + (chr.GetLvl() / 2) + GameOptions.difficulty)))
            type = Item.TYPE_AMULET_UNIQUE;
        // The rare result is the named unique amulet constant, not a catalog column.
        return type;
    }

    public byte GetRandomRingType(Char chr) {
        // The luck ring is the fallback when the first roll fails.
        byte type = Item.TYPE_RING_LUCK;

        // When the roll passes, the ring matches whichever of power or attack is higher, and a tie
        // gives the attack ring.
        if (Randomizer.getInt(0, 100) <= 72) {
            if (chr.GetPow() > chr.GetAtk())
                type = Item.TYPE_RING_POW;
            else
                type = Item.TYPE_RING_ATK;
        }

        // The unique ring can replace any of the three earlier picks, and this uses the same
        // formula as the other slots.
        if (!chr.IsAlly() && (Randomizer.getInt(1, 100) <= (PROBABILITY_RARE_ITEM + (chr.GetLvl() / 2) + GameOptions.difficulty)))
            type = Item.TYPE_RING_UNIQUE;

        return type;
    }

    /// <summary>
    /// Replaces the whole inventory with an int count followed by that many type and level byte
    /// pairs, which is the layout SaveInventoryItems writes.
    /// </summary>
    public void LoadInventoryItems(BinaryReader br, int sourceType) {
        try {
            // The list is cleared before any read, so a read that throws partway leaves only the
            // entries read so far.
            inventory.Clear();
            int noOfUnequipedItems = Platform.ReadInt(br, sourceType);
            for (int i = 0; i < noOfUnequipedItems; i++) {
                MiniItem miniItem = new MiniItem();
                miniItem.type = Platform.ReadByte(br, sourceType);
                miniItem.lvl = Platform.ReadByte(br, sourceType);
                inventory.Add(miniItem);
            }
        } catch {
            throw;
        }
    }

    /// <summary>
    /// Writes the count first and then type before level for each entry; LoadInventoryItems depends
    /// on this order.
    /// </summary>
    public void SaveInventoryItems(BinaryWriter bw) {
        try {
            // store no of own unequiped items
            bw.Write(inventory.Count);
            foreach (MiniItem miniItem in inventory) {
                bw.Write(miniItem.type);
                bw.Write(miniItem.lvl);
            }
        } catch {
            throw;
        }
    }

    /// <summary>
    /// Type 0 stands for an empty slot and is not stored, so unequipping an empty slot adds
    /// nothing.
    /// </summary>
    public void AddItemToInventory(byte itemType, byte itemLvl) {
        if (itemType == 0)
            return;

        MiniItem miniItem = new MiniItem();
        miniItem.type = itemType;
        miniItem.lvl = itemLvl;

        inventory.Add(miniItem);
    }

    /// <summary>
    /// Removes only the first entry that matches both type and level; if none matches, the list is
    /// left as it was.
    /// </summary>
    public void RemoveItemFromInventory(byte itemType, byte itemLvl) {
        if (itemType == 0)
            return;

        // The loop breaks right after RemoveAt, so the shifted indices are never visited.
        int n = inventory.Count;
        for (int i = 0; i < n; i++) {
            MiniItem miniItem = (MiniItem)inventory[i];
            if ((miniItem.type == itemType) && (miniItem.lvl == itemLvl)) {
                inventory.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Builds a new list of kept entries and swaps it in, which avoids removing entries while the
    /// list is being enumerated.
    /// </summary>
    public int SellAllInventoryItemsButLegendary() {
        FlexList remainingItems = new FlexList();
        int value = 0;

        foreach (MiniItem miniItem in inventory) {
            Item item = GetItem(miniItem.type, miniItem.lvl);
            // Types above STANDARD_ITEMS_MAX_ID are kept and the others are sold.
            if (item.type > Item.STANDARD_ITEMS_MAX_ID)  // sell only not-legendary items
                remainingItems.Add(miniItem);
            else
                value = value + ((item.price * 30) / 100);
        }

        inventory = remainingItems;

        return value;
    }

    /// <summary>
    /// Limits selling to items whose type is in the given catalog row, and the rest of the
    /// inventory is left untouched.
    /// </summary>
    public int SellAllInventoryItemsButLegendary(byte itemCatalogId) {
        FlexList soldItems = new FlexList();
        int value = 0;

        foreach (MiniItem miniItem in inventory) {
            Item item = GetItem(miniItem.type, miniItem.lvl);
            if (!IsItemTypeInCatalog(item, Item.CATALOG[itemCatalogId])) // not sell this item
                continue;

            // Uses the same keep and sell split and the same 30 percent rate as the overload
            // without a catalog.
            if (item.type <= Item.STANDARD_ITEMS_MAX_ID) {  // sell only not-legendary items
                value = value + ((item.price * 30) / 100);
                soldItems.Add(miniItem);
            }
        }

        // Removal runs only after the enumeration over inventory has finished.
        foreach (MiniItem miniItem in soldItems)
            inventory.Remove(miniItem);

        return value;
    }

    /// <summary>
    /// Writes the slot and adds every stat on top of the character's current values; the previous
    /// occupant's stats are not taken off, so callers unequip the slot first, as Optimize does.
    /// </summary>
    public void EquipItem(Char chr, byte itemType, byte itemLevel) {
        try {
            if (chr == null)
                return;

            Item item = GetItem(itemType, itemLevel);
            if (item == null)
                return;

            chr.equipment[GetItemSlot(item)].type = itemType;
            chr.equipment[GetItemSlot(item)].lvl = itemLevel;
            // Maximum and current HP both rise, so equipping also heals by the item's HP bonus,
            // and SP works the same way.
            chr.SetHPMax(chr.GetHPMax() + item.hp);
            chr.SetHP(chr.GetHP() + item.hp);
            chr.SetSPMax(chr.GetSPMax() + item.sp);
            chr.SetSP(chr.GetSP() + item.sp);
            chr.SetAtk(chr.GetAtk() + item.atk);
            chr.SetPow(chr.GetPow() + item.pow);
            chr.SetDefPhy(chr.GetDefPhy() + item.defPhy);
            chr.SetDefMag(chr.GetDefMag() + item.defMag);
            chr.SetDefBow(chr.GetDefBow() + item.defBow);
            // Aggro is changed through IncAgg with the bonus itself, not through a get and set
            // pair.
            chr.IncAgg(item.aggro);
            chr.SetCritChance(chr.GetCritChance() + item.critChance);
            chr.SetMovRange(chr.movRange + item.movRange);
            chr.SetHPRegen(chr.GetHPRegen() + item.hpRegen);

            // Types from the legendary sword id to the legendary staff id switch the attack type
            // to holy.
            if ((itemType >= Item.TYPE_WPN_SWORD_LEGENDARY) && (itemType <= Item.TYPE_WPN_STAFF_LEGENDARY))
                chr.SetAtkType(CharConstants.ATK_TYPE_HOLY);
        } catch {
        }
    }

    /// <summary>
    /// Mirrors EquipItem in reverse: it clears the slot to type 0 and level 0 and subtracts each
    /// stat that EquipItem added.
    /// </summary>
    public void UnequipItem(Char chr, byte itemType, byte itemLevel) {
        try {
            if (chr == null)
                return;

            Item item = GetItem(itemType, itemLevel);
            if (item == null)
                return;

            chr.equipment[GetItemSlot(item)].type = 0;
            chr.equipment[GetItemSlot(item)].lvl = 0;
            chr.SetHPMax(chr.GetHPMax() - item.hp);
            chr.SetHP(chr.GetHP() - item.hp);
            chr.SetSPMax(chr.GetSPMax() - item.sp);
            chr.SetSP(chr.GetSP() - item.sp);
            chr.SetAtk(chr.GetAtk() - item.atk);
            chr.SetPow(chr.GetPow() - item.pow);
            chr.SetDefPhy(chr.GetDefPhy() - item.defPhy);
            chr.SetDefMag(chr.GetDefMag() - item.defMag);
            chr.SetDefBow(chr.GetDefBow() - item.defBow);
            chr.IncAgg(-item.aggro);
            chr.SetCritChance(chr.GetCritChance() - item.critChance);
            chr.SetMovRange(chr.movRange - item.movRange);
            chr.SetHPRegen(chr.GetHPRegen() - item.hpRegen);

            // The attack type is taken back from the character's class template, not from the
            // value before equipping.
            if ((itemType >= Item.TYPE_WPN_SWORD_LEGENDARY) && (itemType <= Item.TYPE_WPN_STAFF_LEGENDARY))
                chr.SetAtkType(CharFactory.GetClassTemplate(mReg, chr.templateId).atkType);
        } catch {
        }
    }

    /// <summary>
    /// All four slots are read before any change, and each item goes into the inventory before its
    /// stats are taken off.
    /// </summary>
    public void UnequipAll(Char chr) {
        Item itemWpn = chr.GetEquippedItem(chr.GetWpnCatalogId());
        Item itemArmor = chr.GetEquippedItem(chr.GetArmorCatalogId());
        Item itemAmulet = chr.GetEquippedItem(Item.CATALOG_ID_AMULETS);
        Item itemRing = chr.GetEquippedItem(Item.CATALOG_ID_RINGS);

        if (itemWpn != null) {
            AddItemToInventory(itemWpn.type, itemWpn.lvl);
            UnequipItem(chr, itemWpn.type, itemWpn.lvl);
        }

        if (itemArmor != null) {
            AddItemToInventory(itemArmor.type, itemArmor.lvl);
            UnequipItem(chr, itemArmor.type, itemArmor.lvl);
        }

        if (itemAmulet != null) {
            AddItemToInventory(itemAmulet.type, itemAmulet.lvl);
            UnequipItem(chr, itemAmulet.type, itemAmulet.lvl);
        }

        if (itemRing != null) {
            AddItemToInventory(itemRing.type, itemRing.lvl);
            UnequipItem(chr, itemRing.type, itemRing.lvl);
        }
    }

    /// <summary>
    /// The four equipped items are kept after unequipping so that each can serve as the baseline
    /// for choosing its replacement.
    /// </summary>
    public void Optimize(Char chr) {
        // move all equipped to inventory
        Item itemWpn = chr.GetEquippedItem(chr.GetWpnCatalogId());
        Item itemArmor = chr.GetEquippedItem(chr.GetArmorCatalogId());
        Item itemAmulet = chr.GetEquippedItem(Item.CATALOG_ID_AMULETS);
        Item itemRing = chr.GetEquippedItem(Item.CATALOG_ID_RINGS);

        if (itemWpn != null) {
            AddItemToInventory(itemWpn.type, itemWpn.lvl);
            UnequipItem(chr, itemWpn.type, itemWpn.lvl);
        }
        if (itemArmor != null) {
            AddItemToInventory(itemArmor.type, itemArmor.lvl);
            UnequipItem(chr, itemArmor.type, itemArmor.lvl);
        }
        if (itemAmulet != null) {
            AddItemToInventory(itemAmulet.type, itemAmulet.lvl);
            UnequipItem(chr, itemAmulet.type, itemAmulet.lvl);
        }
        if (itemRing != null) {
            AddItemToInventory(itemRing.type, itemRing.lvl);
            UnequipItem(chr, itemRing.type, itemRing.lvl);
        }

        // get best item for char
        Item bestItemWpn = mReg.items.GetBestInventoryItem(chr.GetWpnCatalogId(), itemWpn);
        Item bestItemArmor = mReg.items.GetBestInventoryItem(chr.GetArmorCatalogId(), itemArmor);
        Item bestItemAmulet = mReg.items.GetBestInventoryItem(Item.CATALOG_ID_AMULETS, itemAmulet);
        Item bestItemRing = mReg.items.GetBestInventoryItem(Item.CATALOG_ID_RINGS, itemRing);

        // equip and remove from inventory 
        if (bestItemWpn != null) {
            // Removal matches by type and level, so a returned baseline still takes out the copy
            // added above before it is equipped again.
            mReg.items.RemoveItemFromInventory(bestItemWpn.type, bestItemWpn.lvl);
            mReg.items.EquipItem(chr, bestItemWpn.type, bestItemWpn.lvl);
        }
        if (bestItemArmor != null) {
            mReg.items.RemoveItemFromInventory(bestItemArmor.type, bestItemArmor.lvl);
            mReg.items.EquipItem(chr, bestItemArmor.type, bestItemArmor.lvl);
        }
        if (bestItemAmulet != null) {
            mReg.items.RemoveItemFromInventory(bestItemAmulet.type, bestItemAmulet.lvl);
            mReg.items.EquipItem(chr, bestItemAmulet.type, bestItemAmulet.lvl);
        }
        if (bestItemRing != null) {
            mReg.items.RemoveItemFromInventory(bestItemRing.type, bestItemRing.lvl);
            mReg.items.EquipItem(chr, bestItemRing.type, bestItemRing.lvl);
        }
    }

    /// <summary>
    /// Sorted by LeqItems, so types run in ascending order and, within one type, higher levels come
    /// first.
    /// </summary>
    public FlexList GetAllInventoryItems() {
        FlexList result = new FlexList();
        foreach (MiniItem miniItem in inventory) {
            result.Add(GetItem(miniItem.type, miniItem.lvl));
        }
        result.Sort(new FlexList.DelegateLeq(LeqItems));

        return result;
    }

    public FlexList GetAllInventoryItems(byte itemCatalogId) {
        FlexList result = new FlexList();
        foreach (MiniItem miniItem in inventory) {
            Item item = GetItem(miniItem.type, miniItem.lvl);
            // Items whose type is not in the catalog row are skipped.
            if (!IsItemTypeInCatalog(item, Item.CATALOG[itemCatalogId])) // skip items of other catalogs
                continue;
            result.Add(GetItem(miniItem.type, miniItem.lvl));
        }
        result.Sort(new FlexList.DelegateLeq(LeqItems));

        return result;
    }

    /// <summary>
    /// Acts as a less-or-equal test for FlexList.Sort, and using &gt;= on level for equal types
    /// puts higher levels first.
    /// </summary>
    protected bool LeqItems(object a, object b) {
        Item itemA = (Item)a;
        Item itemB = (Item)b;
        if (itemA.type == itemB.type)
            return itemA.lvl >= itemB.lvl;
        else
            return itemA.type <= itemB.type;
    }

    /// <summary>
    /// Output follows catalog column order and then inventory order within each type, and it is not
    /// sorted.
    /// </summary>
    public FlexList GetInventoryItems(byte itemCatalogId) {
        FlexList items = new FlexList();
        byte[] itemTypes = Item.CATALOG[itemCatalogId];
        for (int c = 0; c < itemTypes.Length; c++) {
            foreach (MiniItem miniItem in inventory) {
                if (miniItem.type == itemTypes[c])
                    items.Add(GetItem(miniItem.type, miniItem.lvl));
            }
        }
        return items;
    }

    /// <summary>
    /// Returns null only when nothing is equipped and the catalog has no inventory items.
    /// </summary>
    public Item GetBestInventoryItem(byte itemCatalogId, Item equippedItem) {
        int bestItemValue = 0;
        Item bestItem = null;
        FlexList items = GetInventoryItems(itemCatalogId);
        IEnumerator iter = items.GetEnumerator();
        if (equippedItem != null) {
            // find item with at least the same primary attribute and highest quality
            bestItem = equippedItem;
            bestItemValue = GetItemQuality(equippedItem);
            // A candidate must hold at least the equipped item's value in that item's primary
            // attribute and must have strictly higher quality; for example, an equipped item with
            // attack 8 and quality 20 loses to one with attack 10 and quality 25, but not to one
            // with attack 6 and quality 40.
            byte type = equippedItem.GetPrimaryAttributeType();
            int level = equippedItem.GetValueForAttributeType(type);
            while (iter.MoveNext()) {
                Item item = (Item)iter.Current;
                if ((item.GetValueForAttributeType(type) >= level) && (GetItemQuality(item) > bestItemValue)) {
                    bestItem = item;
                    bestItemValue = GetItemQuality(item);
                }
            }
            return bestItem;
        } else {  // no item that is equiped; 
            bestItem = null;
            while (iter.MoveNext()) {
                Item item = (Item)iter.Current;
                // With no baseline, the highest quality wins and ties keep the earliest item.
                if ((bestItem == null) || (GetItemQuality(item) > bestItemValue)) {
                    bestItem = item;
                    bestItemValue = GetItemQuality(item);
                }
            }
        }
        return bestItem;
    }

    /// <summary>
    /// Returns one item per standard type in the catalog for each level from low to high inclusive,
    /// so 2 types over levels 3 to 5 give 6 items, and low above high gives an empty list.
    /// </summary>
    public FlexList GetBuyableItemsInLevelRange(int lowLevel, int highLevel, byte itemCatalogId) {
        byte[] itemTypes = Item.CATALOG[itemCatalogId];
        FlexList items = new FlexList();
        for (int c = 0; c < itemTypes.Length; c++) {
            int itemType = itemTypes[c];
            if (itemType > Item.STANDARD_ITEMS_MAX_ID)
                continue; // do not add magic items
            for (int i = lowLevel; i <= highLevel; i++) {
                Item item = GetItem(itemTypes[c], (Byte)i);
                items.Add(item);
            }
        }
        return items;
    }

    // Sets the font color according to the item's rarity
    public void SetItemColor(Item item, FontBasic font) {
        // Null and standard types are shown as common text, legendary ids are purple, and the ids
        // in between are blue.
        if (item == null || item.type <= Item.STANDARD_ITEMS_MAX_ID) { // common
            font.SetColorMaterial(GameConfiguration.COLOR_TEXT);
        } else if (item.type >= Item.LEGENDARY_ITEMS_MIN_ID) { // holy
            font.SetColorMaterial(GameConfiguration.COLOR_PURPLE);
        } else { // rare
            font.SetColorMaterial(GameConfiguration.COLOR_BLUE);
        }
    }

    /// <summary>
    /// Returns the cached description when it is present; otherwise it builds a comma list of
    /// nonzero stats and stores it.
    /// </summary>
    public string GetItemInfo(Item item) {
        if (item == null)
            return string.Empty;

        if (!item.description.Equals(string.Empty))
            return item.description;

        string itemInfo = string.Empty;
        // Positive values get an explicit plus sign, and negative values already print their own
        // minus sign.
        if (item.hp > 0)
            itemInfo += " HP+" + item.hp + ",";
        if (item.hp < 0)
            itemInfo += " HP" + item.hp + ",";
        if (item.sp > 0)
            itemInfo += " SP+" + item.sp + ",";
        if (item.sp < 0)
            itemInfo += " SP" + item.sp + ",";
        if (item.atk > 0)
            itemInfo += " Atk+" + item.atk + ",";
        if (item.atk < 0)
            itemInfo += " Atk" + item.atk + ",";
        if (item.pow > 0)
            itemInfo += " Pow+" + item.pow + ",";
        if (item.pow < 0)
            itemInfo += " Pow" + item.pow + ",";
        if (item.defPhy > 0)
            itemInfo += " DPhy+" + item.defPhy + ",";
        if (item.defPhy < 0)
            itemInfo += " DPhy" + item.defPhy + ",";
        if (item.defMag > 0)
            itemInfo += " DMag+" + item.defMag + ",";
        if (item.defMag < 0)
            itemInfo += " DMag" + item.defMag + ",";
        if (item.defBow > 0)
            itemInfo += " DBow+" + item.defBow + ",";
        if (item.defBow < 0)
            itemInfo += " DBow" + item.defBow + ",";
        if (item.aggro > 0)
            itemInfo += " Agg+" + item.aggro + ",";
        if (item.aggro < 0)
            itemInfo += " Agg" + item.aggro + ",";
        if (item.critChance > 0)
            itemInfo += " Crit+" + item.critChance + "%,";
        if (item.critChance < 0)
            itemInfo += " Crit" + item.critChance + "%,";
        if (item.movRange > 0)
            itemInfo += " Mov+" + item.movRange + ",";
        if (item.movRange < 0)
            itemInfo += " Mov" + item.movRange + ",";
        if (item.hpRegen > 0)
            itemInfo += " Regen HP+" + item.hpRegen + ",";
        if (item.hpRegen < 0)
            itemInfo += " Regen HP" + item.hpRegen + ",";
        if ((item.type >= Item.TYPE_WPN_SWORD_LEGENDARY) && (item.type <= Item.TYPE_WPN_STAFF_LEGENDARY))
            itemInfo += " Holy,";

        // remove leading space and trailing ,
        if (itemInfo.Length >= 2)
            itemInfo = itemInfo.Substring(1, itemInfo.Length - 2);

        // cache item info
        item.description = itemInfo;

        return itemInfo;
    }

    /// <summary>
    /// Counts entries of one exact type at any level.
    /// </summary>
    public int GetNoOfUnequipedItems(byte itemType) {
        int n = 0;
        foreach (MiniItem miniItem in inventory) {
            if (miniItem.type == itemType)
                n++;
        }
        return n;
    }

    public int GetNoOfUnequipedItems() {
        return inventory.Count;
    }

    /// <summary>
    /// Sums the per-type counts, so a type listed twice in the catalog is counted twice.
    /// </summary>
    public int GetNoOfUnequipedItems(byte[] itemCatalog) {
        int n = 0;
        for (int i = 0; i < itemCatalog.Length; i++)
            n = n + GetNoOfUnequipedItems(itemCatalog[i]);

        return n;
    }

    public void ClearInventoryItems() {
        inventory.Clear();
    }

    /// <summary>
    /// Returns -1 for null; otherwise the slot is decided by type alone.
    /// </summary>
    public int GetItemSlot(Item item) {
        if (item == null)
            return -1;
        return GetItemSlotForItemType(item.type);
    }

    public byte GetItemSlotForCatalogId(byte itemCatalogId) {
        return ItemSpec.GetItemSlotForCatalogId(itemCatalogId);
    }

    public byte GetItemSlotForItemType(byte itemType) {
        return ItemSpec.GetItemSlotForItemType(itemType);
    }

    public string GetItemTypeLabel(byte itemType) {
        return ItemSpec.GetItemTypeLabel(itemType);
    }

    /// <summary>
    /// Returns the char with the highest item quality increase if the item is equipped; a char with an empty slot is returned at once
    /// </summary>
    public Char GetCharForItemImprovement(CharVector chars, Item item) {
        Char chrResult = null;
        int maxQualityIncrease = 0;
        int itemSlot = GetItemSlot(item);
        IEnumerator iter = chars.GetEnumerator();
        while (iter.MoveNext()) {
            Char chr = (Char)iter.Current;

            // weapons only for weapons chars
            if (itemSlot <= 1)
                if (!IsItemTypeInCatalog(item, chr.GetWpnCatalog()) && !IsItemTypeInCatalog(item, chr.GetArmorCatalog()))
                    continue;

            // determine item quality
            Item currItem = mReg.items.GetItem(chr.equipment[itemSlot].type, chr.equipment[itemSlot].lvl);
            // An empty slot produces a null item and returns that character at once, ahead of any
            // later character in the vector.
            if (currItem == null)
                return chr;

            // Only a strictly positive gain counts, so the result is null when no character would
            // improve, and ties keep the earlier character.
            int qualityIncrease = GetItemQuality(item) - GetItemQuality(currItem);
            if (qualityIncrease > maxQualityIncrease) {
                chrResult = chr;
                maxQualityIncrease = qualityIncrease;
            }
        }
        return chrResult;
    }

    // only used within this class to determine best item
    protected int GetItemQuality(Item item) {
        // Aggro is not counted; for example, HP 10, attack 3 and move range 1 give 5 + 3 + 5 = 13,
        // and the halves round toward zero.
        int quality = ((item.hp / 2) + (item.sp / 2) + item.hpRegen + item.atk + item.pow + item.defPhy + item.defMag + item.defBow + item.critChance + (item.movRange * 5));
        // Legendary weapons get a flat 100 points on top of the stat total.
        if ((item.type >= Item.TYPE_WPN_SWORD_LEGENDARY) && (item.type <= Item.TYPE_WPN_STAFF_LEGENDARY))
            quality += 100; // holy weapon has no bonus stats but is very good
        return quality;
    }

    /// <summary>
    /// Compares the item's type against each column of the catalog row.
    /// </summary>
    public bool IsItemTypeInCatalog(Item item, byte[] catalog) {
        for (int i = 0; i < catalog.Length; i++) {
            if (catalog[i] == item.type)
                return true;
        }
        return false;
    }

    /// <summary>
    /// When the slot is empty this returns the item's own stat text; otherwise each stat is the new
    /// value minus the equipped one, formatted by GetItemInfo.
    /// </summary>
    public string GetAttributeDeltaInfo(Char chr, Item item) {
        byte itemType = item.type;
        Item equippedItem = mReg.items.GetItem(chr.equipment[mReg.items.GetItemSlotForItemType(itemType)].type, chr.equipment[mReg.items.GetItemSlotForItemType(itemType)].lvl);
        if (equippedItem == null)
            return mReg.items.GetItemInfo(item);

        // calc attribute deltas
        Item itemDelta = new Item();
        itemDelta.hp = -equippedItem.hp + item.hp;
        itemDelta.sp = -equippedItem.sp + item.sp;
        itemDelta.atk = -equippedItem.atk + item.atk;
        itemDelta.pow = -equippedItem.pow + item.pow;
        itemDelta.defPhy = -equippedItem.defPhy + item.defPhy;
        itemDelta.defMag = -equippedItem.defMag + item.defMag;
        itemDelta.defBow = -equippedItem.defBow + item.defBow;
        itemDelta.aggro = -equippedItem.aggro + item.aggro;
        itemDelta.critChance = -equippedItem.critChance + item.critChance;
        itemDelta.movRange = -equippedItem.movRange + item.movRange;
        itemDelta.hpRegen = -equippedItem.hpRegen + item.hpRegen;

        return mReg.items.GetItemInfo(itemDelta);
    }

    /// <summary>
    /// Blue marks an empty slot or higher quality, white equal quality and red lower quality, all
    /// measured with GetItemQuality.
    /// </summary>
    public int GetAttributeDelatColor(Char chr, Item item) {
        byte itemType = item.type;
        Item equippedItem = mReg.items.GetItem(chr.equipment[mReg.items.GetItemSlotForItemType(itemType)].type, chr.equipment[mReg.items.GetItemSlotForItemType(itemType)].lvl);
        if (equippedItem == null)
            return GameConfiguration.COLOR_BLUE;

        int equippedItemQuality = GetItemQuality(equippedItem);
        int itemQuality = GetItemQuality(item);
        if (equippedItemQuality == itemQuality)
            return GameConfiguration.COLOR_WHITE;
        else if (equippedItemQuality < itemQuality)
            return GameConfiguration.COLOR_BLUE;
        else
            return GameConfiguration.COLOR_RED;
    }
}

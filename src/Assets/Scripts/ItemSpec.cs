public class ItemSpec
{
    public const int ITEM_MAX_LEVEL = 18;


    static string[] METAL_ARMOR_TYPE = {
"",
"Waistcoat",
"Brass Armor",
"Praetorian",
"Scale Armor",
"Iron Armor",
"Nordic Mail",
"Cuirass",
"Steel Armor",
"Full Harness",
"War Armor",
"Crystal Mail",
"Knight's Armor",
"Warhero Armor",
"King's Armor",
"Dragon Armor",
"Ancient Armor",
"Divine Armor",
"Ultimate Armor",
};

    static string[] GEM_QUALITY =  {
"",
"Coral",
"Zircon",
"Spinel",
"Beryl",
"Garnet",
"Malachite",
"Topaz",
"Pearl",
"Amber",
"Moonstone",
"Ruby",
"Emerald",
"Sapphire",
"Sunstone",
"Diamond",
"Star Jewel",
"Divine",
"Ultimate",
};

    static string[] CLOTH_QUALITY = {
"",    //0
"Serf",    // 1
"Peasant",    // 2
"Worker",    // 3
"Merchant",    // 4
"Neophyte",    // 5
"Novice",    // 6
"Apprentice",    // 7
"Journeyman",    // 8
"Craftsman",    // 9
"Artisan",    // 10
"Adept",    // 11
"Expert",    // 12
"Master",    // 13
"Grandmaster",    // 14
"Archmaster",    // 15
"Supreme",    // 16
"Divine",    // 17
"Ultimate",    // 18
};

    static string[] LEATHER_QUALITY = {
"",    //0
"Fine",    // 1
"Light",    // 2
"Coarse",    // 3
"Full Grain",    // 4
"Split",    // 5
"Padded",    // 6
"Scout's",    // 7
"Hardened",    // 8
"Hunter's",    // 9
"Tough",    // 10
"Heavy",    // 11
"Sturdy",    // 12
"Battle",    // 13
"Warrior's",    // 14
"Gladiator's",    // 15
"Warlord's",    // 16
"Divine",    // 17
"Ultimate",    // 18
};

    static string[] BLADE_TYPE = {
"",    //0
"Shortsword",    // 1
"Military Sword",    // 2
"Rapier",    // 3
"Sabre",    // 4
"Dueling Sword",    // 5
"Longsword",    // 6
"Falchion",    // 7
"Broadsword",    // 8
"Bastard Sword",    // 9
"Twinblade",    // 10
"Katana",    // 11
"Serpent Sword",    // 12
"Crystal Sword",    // 13
"Heartstone Blade",    // 14
"Diamond Blade",    // 15
"Star Jewel Blade",    // 16
"Divine Sword",    // 17
"Ultimate Sword",    // 18
};

    static string[] SPEAR_TYPE = {
"",    //0
"Pitchfork",    // 1
"Military fork",    // 2
"Javelin",    // 3
"Hunting spear",    // 4
"Boar spear",    // 5
"Half pike",    // 6
"Pike",    // 7
"Poleaxe",    // 8
"Naginata",    // 9
"Trident",    // 10
"Halberd",    // 11
"Cavalry Spear",    // 12
"Iron Lance",    // 13
"Ice Lance",    // 14
"Dragon Lance",    // 15
"Ancient Lance",    // 16
"Divine Lance",    // 17
"Ultimate Spear",    // 18
};

    static string[] BOW_TYPE = {
"",    //0
"Shortbow",    // 1
"Flatbow",    // 2
"Hornbow",    // 3
"Hunting Bow",    // 4
"Straight Bow",    // 5
"Longbow",    // 6
"Horse Bow",    // 7
"Nordic Bow",    // 8
"Recurve Bow",    // 9
"War Bow",    // 10
"Reflex Bow",    // 11
"Composite Bow",    // 12
"Ice Bow",    // 13
"Magic Bow",    // 14
"Dragon Bow",    // 15
"Ancient Bow",    // 16
"Divine Bow",    // 17
"Ultimate Bow",    // 18
};

    static string[] STAFF_TYPE = {
"",    //0
"Novice Rod",    // 1
"Oak Staff",    // 2
"Apprentice Rod",    // 3
"Light Wand",    // 4
"Ice Rod",    // 5
"Priest Staff",    // 6
"Mystic Staff",    // 7
"Power Wand",    // 8
"Fire Staff",    // 9
"Serpent Staff",    // 10
"Master Rod",    // 11
"Rainbow Rod",    // 12
"Lich Staff",    // 13
"Angel Staff",    // 14
"Archangel Rod",    // 15
"Ancient Staff",    // 16
"Divine Staff",    // 17
"Ultimate Staff",    // 18
};

    public static Item GetItem(byte itemType, byte itemLvl)
    {
        if(itemType==0)
        {
            return null;
        }

        Item item = new Item();
        item.type = itemType;
        item.lvl = itemLvl;
        switch (itemType)
        {
            case ItemType.BLADE:
                item.name = BLADE_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                item.atk = 3 + itemLvl * 2;
                item.price = GetWpnBuyPrice(item.atk, itemLvl);
                break;

            case ItemType.EDGED:
                item.name = "Edged " + BLADE_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                item.atk = 3 + itemLvl * 3 / 2;
                item.critChance = 1 + itemLvl / 2;
                item.price = GetWpnBuyPrice(item.critChance + item.atk, itemLvl);
                break;

            case ItemType.SPEAR:
                item.name = SPEAR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                item.atk = 3 + itemLvl * 2;
                item.price = GetWpnBuyPrice(item.atk, itemLvl);
                break;

            case ItemType.HARD_SPEAR:
                item.name = "Hard " + SPEAR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                item.atk = 3 + itemLvl * 1;
                item.defPhy = itemLvl;
                item.price = GetWpnBuyPrice(3 + itemLvl * 2, itemLvl);
                break;

            case ItemType.BOW:
                item.name = BOW_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                item.atk = 2 + itemLvl * 2;
                item.price = GetWpnBuyPrice(item.atk, itemLvl);
                break;

            case ItemType.CURVED_BOW:
                item.name = "Curved " + BOW_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                item.atk = 1 + itemLvl * 3 / 2;
                item.critChance = 1 + itemLvl / 2;
                item.price = GetWpnBuyPrice(item.critChance + item.atk, itemLvl);
                break;

            case ItemType.STAFF:
                item.name = STAFF_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                item.pow = 4 + itemLvl * 2;
                item.price = GetWpnBuyPrice(item.pow, itemLvl);
                break;

            case ItemType.STURDY_STAFF:
                item.name = "Sturdy " + STAFF_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                item.pow = 2 + itemLvl * 3 / 2;
                item.atk = 2 + itemLvl * 3 / 2;
                item.price = GetWpnBuyPrice(item.pow + item.atk, itemLvl);
                break;

            case ItemType.ROBE:
                item.name = CLOTH_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Robe";
                item.defMag = 4 + itemLvl * 5 / 2;
                item.price = item.defMag * 6;
                break;

            case ItemType.TUNIC:
                item.name = CLOTH_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Tunic";
                item.defMag = 2 + itemLvl * 3 / 2;
                item.defPhy = 2 + itemLvl * 1;
                item.price = (item.defMag + item.defPhy) * 6;
                break;

            case ItemType.LEATHER:
                item.name = LEATHER_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Leather";
                item.defBow = 4 + itemLvl * 5 / 2;
                item.price = item.defBow * 6;
                break;

            case ItemType.SUEDE:
                item.name = LEATHER_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Suede";
                item.defBow = 2 + itemLvl * 3 / 2;
                item.defMag = 2 + itemLvl * 1;
                item.price = (item.defBow + item.defMag) * 6;
                break;

            case ItemType.PLATE:
                item.name = METAL_ARMOR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " (Plate)";
                item.defPhy = 4 + itemLvl * 5 / 2;
                item.price = item.defPhy * 7;
                break;

            case ItemType.CHAIN_ARMOR:
                item.name = METAL_ARMOR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " (Chain)";
                item.defPhy = 2 + itemLvl * 3 / 2;
                item.defBow = 2 + itemLvl * 1;
                item.price = (item.defPhy + item.defBow) * 7;
                break;

            case ItemType.HP_AMULET:
                item.name = GEM_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " HP Amulet";
                item.hp = itemLvl * 2;
                item.price = GetAmuletBuyPrice(item.hp, itemLvl);
                break;

            case ItemType.SP_AMULET:
                item.name = GEM_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " SP Amulet";
                item.sp = itemLvl * 2;
                item.price = GetAmuletBuyPrice(item.sp, itemLvl);
                break;

            case ItemType.RUBY_AMULET:
                item.name = GEM_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Charm";
                item.hp = itemLvl * 11 / 8;
                item.sp = itemLvl * 11 / 8;
                item.price = GetAmuletBuyPrice(item.hp + item.sp, itemLvl);
                break;

            case ItemType.RUBY_RING:
                item.name = GEM_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Luck Ring";
                item.critChance = itemLvl;
                item.price = GetRingBuyPrice(item.critChance, itemLvl);
                break;

            case ItemType.EMERALD_RING:
                item.name = GEM_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Brute Ring";
                item.atk = itemLvl;
                item.price = GetRingBuyPrice(item.atk, itemLvl);
                break;

            case ItemType.MAGIC_RING:
                item.name = GEM_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Magic Ring";
                item.pow = itemLvl;
                item.price = GetRingBuyPrice(item.pow, itemLvl);
                break;

            case ItemType.HERO_AMULET:
                if(itemLvl%2==0)
                {
                    item.defPhy = 2 + itemLvl;
                    item.defMag = 2 + itemLvl;
                    item.defBow = 2 + itemLvl;
                    item.price = (item.defPhy + item.defMag + item.defBow) * 21;
                    item.name = "Hero Amulet +" + item.defPhy;
                }
                else
                {
                    item.hp = itemLvl * 2;
                    item.hpRegen = itemLvl * 2;
                    item.price = (item.hp + item.hpRegen) * 16;
                    item.name = "Regen Amulet +" + item.hpRegen;
                }
                break;

            case ItemType.RAINBOW_AMULET:
                item.hp = itemLvl * 2;
                item.sp = itemLvl * 2;
                item.hpRegen = itemLvl * 2;
                item.price = (item.hp + item.hpRegen + item.sp) * 16;
                item.name = "Rainbow Amulet +" + item.hpRegen;
                break;

            case ItemType.SON_RING:
                item.movRange = 1;
                if (itemLvl % 2 == 0)
                {
                    item.atk = itemLvl;
                    item.price = 150 + GetRingBuyPrice(item.atk, itemLvl);
                    item.name = "Swift Atk Ring +" + item.atk;
                }
                else
                {
                    item.pow = itemLvl;
                    item.price = 150 + GetRingBuyPrice(item.pow, itemLvl);
                    item.name = "Swift Pow Ring +" + item.pow;
                }
                break;

            case ItemType.ROYAL_RING:
                item.movRange = 1;
                item.atk = itemLvl;
                item.pow = itemLvl;
                item.price = 250 + GetRingBuyPrice(item.pow, itemLvl);
                item.name = "Royal Ring +" + item.pow;
                break;

            case ItemType.RUNE_BLADE:
                item.atk = 7 + itemLvl * 2;
                item.critChance = itemLvl;
                item.price = GetWpnBuyPrice(item.atk + item.critChance, itemLvl);
                item.name = "Rune " + BLADE_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case ItemType.ROYAL_ROBE:
                item.name = "Utlimate " + CLOTH_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Robe";
                item.defMag = 5 + itemLvl * 3 / 2;
                item.defPhy = 5 + itemLvl * 3 / 2;
                item.defBow = 5 + itemLvl;
                item.price = (item.defMag + item.defPhy + item.defBow) * 8;
                break;

            case ItemType.ROYAL_LEATHER:
                item.name = "Utlimate " + LEATHER_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Leather";
                item.defBow = 5 + itemLvl * 3 / 2;
                item.defMag = 5 + itemLvl * 3 / 2;
                item.defPhy = 5 + itemLvl * 1;
                item.price = (item.defMag + item.defPhy + item.defBow) * 8;
                break;

            case ItemType.ROYAL_PLATE:
                item.name = "Ultimate " + METAL_ARMOR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                item.defPhy = 5 + itemLvl * 3 / 2;
                item.defBow = 5 + itemLvl * 3 / 2;
                item.defMag = 5 + itemLvl * 1;
                item.price = (item.defMag + item.defPhy + item.defBow) * 9;
                break;

            case ItemType.KEEN_SABRE:
                item.atk = 6 + itemLvl * 2;
                item.defPhy = itemLvl;
                item.price = GetWpnBuyPrice(item.atk + item.defPhy, itemLvl);
                item.name = "Keen " + SPEAR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case ItemType.SWIFT_SABRE:
                item.atk = 5 + itemLvl * 2;
                item.critChance = itemLvl;
                item.price = GetWpnBuyPrice(item.atk + item.critChance, itemLvl);
                item.name = "Elite " + BOW_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case ItemType.MYSTIC_STAFF:
                item.pow = 7 + itemLvl * 2;
                item.atk = itemLvl;
                item.critChance = itemLvl;
                item.price = GetWpnBuyPrice(item.pow + item.atk + item.critChance, itemLvl);
                item.name = "Grand " + STAFF_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case ItemType.HOLY_BLADE:
                item.atk = 7 + itemLvl * 2;
                item.critChance = itemLvl;
                item.price = GetWpnBuyPrice(item.atk + item.critChance, itemLvl);
                item.name = "Holy " + BLADE_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case ItemType.HOLY_SABRE:
                item.atk = 6 + itemLvl * 2;
                item.defPhy = itemLvl;
                item.price = GetWpnBuyPrice(item.atk + item.defPhy, itemLvl);
                item.name = "Holy " + SPEAR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case ItemType.HOLY_BOW:
                item.atk = 5 + itemLvl * 2;
                item.critChance = itemLvl;
                item.price = GetWpnBuyPrice(item.atk + item.critChance, itemLvl);
                item.name = "Holy " + BOW_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case ItemType.HOLY_STAFF:
                item.pow = 7 + itemLvl * 2;
                item.atk = 8 + itemLvl;
                item.critChance = itemLvl;
                item.price = GetWpnBuyPrice(item.pow + item.atk + item.critChance, itemLvl);
                item.name = "Holy " + STAFF_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case ItemType.SOOTHE_TUNIC:
                item.name = "Superb " + CLOTH_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Tunic";
                item.defMag = 5 + itemLvl * 3 / 2;
                item.defPhy = 5 + itemLvl * 3 / 2;
                item.price = (item.defMag + item.defPhy) * 8;
                break;

            case ItemType.SAGE_SUEDE:
                item.name = "Hardened " + LEATHER_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Suede";
                item.defBow = 5 + itemLvl * 3 / 2;
                item.defMag = 5 + itemLvl * 3 / 2;
                item.price = (item.defBow + item.defMag) * 8;
                break;

            case ItemType.ANCIENT_CHAIN:
                item.name = "Ancient " + METAL_ARMOR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                item.defPhy = 5 + itemLvl * 3 / 2;
                item.defBow = 5 + itemLvl * 3 / 2;
                item.price = (item.defPhy + item.defBow) * 9;
                break;

        }
        return item;
    }

    protected static int GetWpnBuyPrice(int baseDamage, int itemLvl)
    {
        return baseDamage * 6 + itemLvl * itemLvl;
    }

    protected static int GetAmuletBuyPrice(int baseBonus, int itemLvl)
    {
        return 2 + baseBonus * 7 + itemLvl * itemLvl;
    }

    protected static int GetRingBuyPrice(int baseBonus, int itemLvl)
    {
        return 20 + baseBonus * 11 + itemLvl * itemLvl;
    }

    public static byte GetItemSlotForCatalogId(byte itemCatalogId)
    {
        switch(itemCatalogId)
        {
            //canvas item catalog id
            case ItemCatalogId.BLADE:
            case ItemCatalogId.SPEAR:
            case ItemCatalogId.BOW:
            case ItemCatalogId.STAFF:
                return (byte)ItemSlot.weapon;

            case ItemCatalogId.TUNIC:
            case ItemCatalogId.LEATHER:
            case ItemCatalogId.PLATE:
                return (byte)ItemSlot.armor;

            case ItemCatalogId.RING:
                return (byte)ItemSlot.ring;

            case ItemCatalogId.AMULET:
                return (byte)ItemSlot.amulet;
        }

        // default
        return (byte)ItemSlot.weapon;
    }

    public static byte GetItemSlotForItemType(int itemType)
    {
        switch(itemType)
        {
            // weapon
            case ItemType.BLADE:
            case ItemType.EDGED:
            case ItemType.SPEAR:
            case ItemType.HARD_SPEAR:
            case ItemType.BOW:
            case ItemType.CURVED_BOW:
            case ItemType.STAFF:
            case ItemType.STURDY_STAFF:
            case ItemType.RUNE_BLADE:
            case ItemType.SWIFT_SABRE:
            case ItemType.KEEN_SABRE:
            case ItemType.MYSTIC_STAFF:
            case ItemType.HOLY_BLADE:
            case ItemType.HOLY_SABRE:
            case ItemType.HOLY_BOW:
            case ItemType.HOLY_STAFF:
                return (byte)ItemSlot.weapon;

            // armor
            case ItemType.ROBE:
            case ItemType.TUNIC:
            case ItemType.LEATHER:
            case ItemType.SUEDE:
            case ItemType.PLATE:
            case ItemType.CHAIN_ARMOR:
            case ItemType.SOOTHE_TUNIC:
            case ItemType.SAGE_SUEDE:
            case ItemType.ANCIENT_CHAIN:
            case ItemType.ROYAL_ROBE:
            case ItemType.ROYAL_LEATHER:
            case ItemType.ROYAL_PLATE:
                return (byte)ItemSlot.armor;

            // amulet
            case ItemType.HP_AMULET:
            case ItemType.SP_AMULET:
            case ItemType.RUBY_AMULET:
            case ItemType.HERO_AMULET:
            case ItemType.RAINBOW_AMULET:
                return (byte)ItemSlot.amulet;

            // ring
            case ItemType.RUBY_RING:
            case ItemType.EMERALD_RING:
            case ItemType.MAGIC_RING:
            case ItemType.SON_RING:
            case ItemType.ROYAL_RING:
                return (byte)ItemSlot.ring;
        }

        return 255;
    }

    public static int GetFrameForCatalogId(int itemCatalogId)
    {
        switch (itemCatalogId)
        {
            case ItemCatalogId.BLADE:
                return 0;

            case ItemCatalogId.SPEAR:
                return 4;

            case ItemCatalogId.BOW:
                return 8;

            case ItemCatalogId.STAFF:
                return 12;

            case ItemCatalogId.TUNIC:
                return 16;

            case ItemCatalogId.LEATHER:
                return 20;

            case ItemCatalogId.PLATE:
                return 24;

            case ItemCatalogId.AMULET:
                return 28;

            case ItemCatalogId.RING:
                return 32;
        }

        return 36;
    }

    public static int GetFrameForItemType(int itemType)
    {
        switch (itemType)
        {
            case ItemType.BLADE:
                return 1;

            case ItemType.EDGED:
                return 2;

            case ItemType.RUNE_BLADE:
                return 3;

            case ItemType.HOLY_BLADE:
                return 37;

            case ItemType.SPEAR:
                return 5;

            case ItemType.HARD_SPEAR:
                return 6;

            case ItemType.KEEN_SABRE:
                return 7;

            case ItemType.HOLY_SABRE:
                return 38;

            case ItemType.BOW:
                return 9;

            case ItemType.CURVED_BOW:
                return 10;

            case ItemType.SWIFT_SABRE:
                return 10;
                
            case ItemType.HOLY_BOW:
                return 11;

            case ItemType.STAFF:
                return 13;

            case ItemType.STURDY_STAFF:
                return 14;

            case ItemType.MYSTIC_STAFF:
                return 15;

            case ItemType.HOLY_STAFF:
                return 39;

            case ItemType.ROBE:
                return 17;

            case ItemType.TUNIC:
                return 18;

            case ItemType.ROYAL_ROBE:
                return 18;

            case ItemType.SOOTHE_TUNIC:
                return 19;

            case ItemType.LEATHER:
                return 21;

            case ItemType.SUEDE:
                return 22;

            case ItemType.ROYAL_LEATHER:
                return 22;

            case ItemType.SAGE_SUEDE:
                return 23;

            case ItemType.PLATE:
                return 25;

            case ItemType.CHAIN_ARMOR:
                return 26;

            case ItemType.ROYAL_PLATE:
                return 26;

            case ItemType.ANCIENT_CHAIN:
                return 27;

            case ItemType.HP_AMULET:
                return 29;

            case ItemType.SP_AMULET:
                return 30;

            case ItemType.RUBY_AMULET:
                return 31;

            case ItemType.HERO_AMULET:
                return 31;

            case ItemType.RAINBOW_AMULET:
                return 30;

            case ItemType.RUBY_RING:
                return 33;

            case ItemType.EMERALD_RING:
                return 34;

            case ItemType.MAGIC_RING:
                return 35;

            case ItemType.SON_RING:
                return 35;

            case ItemType.ROYAL_RING:
                return 34;
        }

        return 36;
    }

    public static string GetItemTypeLabel(int itemType)
    {
        switch (itemType)
        {
            case ItemType.BLADE:
                return "Sword";

            case ItemType.EDGED:
                return "Sword";

            case ItemType.RUNE_BLADE:
                return "Sword";

            case ItemType.HOLY_BLADE:
                return "Sword";

            case ItemType.SPEAR:
                return "Spear";

            case ItemType.HARD_SPEAR:
                return "Spear";

            case ItemType.KEEN_SABRE:
                return "Spear";

            case ItemType.HOLY_SABRE:
                return "Spear";

            case ItemType.BOW:
                return "Bow";

            case ItemType.CURVED_BOW:
                return "Bow";

            case ItemType.SWIFT_SABRE:
                return "Bow";

            case ItemType.HOLY_BOW:
                return "Bow";

            case ItemType.STAFF:
                return "Staff";

            case ItemType.STURDY_STAFF:
                return "Staff";

            case ItemType.MYSTIC_STAFF:
                return "Staff";

            case ItemType.HOLY_STAFF:
                return "Staff";

            case ItemType.ROBE:
                return "Robe";

            case ItemType.TUNIC:
                return "Tunic";

            case ItemType.ROYAL_ROBE:
                return "Robe";

            case ItemType.SOOTHE_TUNIC:
                return "Robe";

            case ItemType.LEATHER:
                return "Leather";

            case ItemType.SUEDE:
                return "Suede";

            case ItemType.ROYAL_LEATHER:
                return "Leather";

            case ItemType.SAGE_SUEDE:
                return "Leather";

            case ItemType.PLATE:
                return "Plate";

            case ItemType.CHAIN_ARMOR:
                return "Chain";

            case ItemType.ROYAL_PLATE:
                return "Plate";

            case ItemType.ANCIENT_CHAIN:
                return "Plate";

            case ItemType.HP_AMULET:
                return "Amulet";

            case ItemType.SP_AMULET:
                return "Amulet";

            case ItemType.RUBY_AMULET:
                return "Amulet";

            case ItemType.HERO_AMULET:
                return "Amulet";

            case ItemType.RAINBOW_AMULET:
                return "Amulet";

            case ItemType.RUBY_RING:
                return "Ring";

            case ItemType.EMERALD_RING:
                return "Ring";

            case ItemType.MAGIC_RING:
                return "Ring";

            case ItemType.SON_RING:
                return "Ring";

            case ItemType.ROYAL_RING:
                return "Ring";
        }
        return "UNKNOWN";
    }

}

/// <summary>
/// Builds item instances from a type byte and a level byte, and maps item types and catalog ids to
/// equipment slots, sprite frame indices and display labels. GetItem picks a case by type and takes
/// the name from a per-family name table, indexed by the level capped at ITEM_MAX_LEVEL. It derives
/// stats from the level with integer arithmetic and prices the item either through one of three
/// price helpers or as its summed defences times a fixed multiplier. The lookup methods are plain
/// switches that keep no state, and the name tables are static and shared by every call.
/// </summary>
public class ItemSpec
{
    /// <summary>
    /// Highest level with its own name; each name table has ITEM_MAX_LEVEL + 1 entries, so indexes
    /// 0 to 18 are valid. Levels above it still raise stats and price but reuse the level-18 name.
    /// </summary>
    public const int ITEM_MAX_LEVEL = 18;

    /// <summary>
    /// Only EMPTY is declared; its value 0 matches the type that GetItem treats as no item.
    /// </summary>
    public enum TYPE
    {
        EMPTY = 0
    }


    /// <summary>
    /// Index 0 is an empty string, so a level-0 item's name is only its prefix or suffix, such as "
    /// (Plate)".
    /// </summary>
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

    /// <summary>
    /// Shared by the HP, SP and charm amulets and by the luck, brute and magic rings; only the name
    /// comes from here, the stats come from each case in GetItem.
    /// </summary>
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

    /// <summary>
    /// Used for robes and tunics, with the garment word appended after the quality word.
    /// </summary>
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

    /// <summary>
    /// Used for leather and suede armor, with the material word appended.
    /// </summary>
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

    /// <summary>
    /// The whole name for plain swords, and the part after a prefix such as "Edged " or "Holy " for
    /// the other sword types.
    /// </summary>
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

    /// <summary>
    /// Spear names, used alone or after a prefix as with the blade table.
    /// </summary>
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

    /// <summary>
    /// Bow names, used alone or after a prefix.
    /// </summary>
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

    /// <summary>
    /// Staff names, used alone or after a prefix.
    /// </summary>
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

    /// <summary>
    /// Returns null for type 0; for any other type it returns a new Item with type and lvl set. A
    /// type with no case below gets only those two fields from this method.
    /// </summary>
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
            case Item.TYPE_WPN_SWORD:
                // Min caps the index at 18 so a higher level reuses the last name instead of
                // reading past the array. Level 5 gives atk 3 + 10 = 13 and price 13 * 6 + 25 =
                // 103.
                item.name = BLADE_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                item.atk = 3 + itemLvl * 2;
                item.price = GetWpnBuyPrice(item.atk, itemLvl);
                break;

            case Item.TYPE_WPN_SWORD_2:
                item.name = "Edged " + BLADE_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                // Integer math runs left to right, so level 5 gives 15 / 2 = 7 and atk 10, and
                // crit is 1 + 5 / 2 = 3. The price of atk plus crit, 13, matches a plain sword of
                // the same level at 103.
                item.atk = 3 + itemLvl * 3 / 2;
                item.critChance = 1 + itemLvl / 2;
                item.price = GetWpnBuyPrice(item.critChance + item.atk, itemLvl);
                break;

            case Item.TYPE_WPN_SPEAR:
                item.name = SPEAR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                item.atk = 3 + itemLvl * 2;
                item.price = GetWpnBuyPrice(item.atk, itemLvl);
                break;

            case Item.TYPE_WPN_SPEAR_2:
                item.name = "Hard " + SPEAR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                item.atk = 3 + itemLvl * 1;
                item.defPhy = itemLvl;
                // The price uses the plain spear's attack formula rather than this item's own atk
                // and defPhy, so level 5 costs 103 like a plain spear while giving atk 8 and
                // defPhy 5.
                item.price = GetWpnBuyPrice(3 + itemLvl * 2, itemLvl);
                break;

            case Item.TYPE_WPN_BOW:
                item.name = BOW_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                // Bows start one attack point below swords; level 4 gives atk 10 and price 60 + 16
                // = 76.
                item.atk = 2 + itemLvl * 2;
                item.price = GetWpnBuyPrice(item.atk, itemLvl);
                break;

            case Item.TYPE_WPN_BOW_2:
                item.name = "Curved " + BOW_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                // Level 4 gives atk 1 + 12 / 2 = 7 and crit 1 + 2 = 3, so the price is 10 * 6 + 16
                // = 76, the same as a plain bow.
                item.atk = 1 + itemLvl * 3 / 2;
                item.critChance = 1 + itemLvl / 2;
                item.price = GetWpnBuyPrice(item.critChance + item.atk, itemLvl);
                break;

            case Item.TYPE_WPN_STAFF:
                item.name = STAFF_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                // Staffs raise pow instead of atk; level 3 gives pow 10 and price 60 + 9 = 69.
                item.pow = 4 + itemLvl * 2;
                item.price = GetWpnBuyPrice(item.pow, itemLvl);
                break;

            case Item.TYPE_WPN_STAFF_2:
                item.name = "Sturdy " + STAFF_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                // At level 3 pow and atk are each 2 + 9 / 2 = 6, so the price is 12 * 6 + 9 = 81.
                item.pow = 2 + itemLvl * 3 / 2;
                item.atk = 2 + itemLvl * 3 / 2;
                item.price = GetWpnBuyPrice(item.pow + item.atk, itemLvl);
                break;

            case Item.TYPE_ARMOR_ROBE:
                item.name = CLOTH_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Robe";
                // Armor is priced as its defences times a fixed multiplier, with no level-squared
                // term; a level-2 robe gets defMag 4 + 10 / 2 = 9 and price 54.
                item.defMag = 4 + itemLvl * 5 / 2;
                item.price = item.defMag * 6;
                break;

            case Item.TYPE_ARMOR_TUNIC:
                item.name = CLOTH_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Tunic";
                // A level-2 tunic gets defMag 5 and defPhy 4, price 54, the same total as the
                // level-2 robe but split over two defences.
                item.defMag = 2 + itemLvl * 3 / 2;
                item.defPhy = 2 + itemLvl * 1;
                item.price = (item.defMag + item.defPhy) * 6;
                break;

            case Item.TYPE_ARMOR_LEATHER:
                item.name = LEATHER_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Leather";
                // Same formula as the robe, with defBow in place of defMag.
                item.defBow = 4 + itemLvl * 5 / 2;
                item.price = item.defBow * 6;
                break;

            case Item.TYPE_ARMOR_SUEDE:
                item.name = LEATHER_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Suede";
                // Same split as the tunic, with defBow as the larger defence and defMag as the
                // smaller.
                item.defBow = 2 + itemLvl * 3 / 2;
                item.defMag = 2 + itemLvl * 1;
                item.price = (item.defBow + item.defMag) * 6;
                break;

            case Item.TYPE_ARMOR_PLATE:
                item.name = METAL_ARMOR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " (Plate)";
                // Metal armor uses multiplier 7 instead of 6; a level-2 plate gets defPhy 9 and
                // price 63.
                item.defPhy = 4 + itemLvl * 5 / 2;
                item.price = item.defPhy * 7;
                break;

            case Item.TYPE_ARMOR_CHAIN:
                item.name = METAL_ARMOR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " (Chain)";
                item.defPhy = 2 + itemLvl * 3 / 2;
                item.defBow = 2 + itemLvl * 1;
                item.price = (item.defPhy + item.defBow) * 7;
                break;

            case Item.TYPE_AMULET_HEALTH:
                item.name = GEM_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " HP Amulet";
                // Level 0 gives hp 0 and price 2; level 3 gives hp 6 and price 2 + 42 + 9 = 53.
                item.hp = itemLvl * 2;
                item.price = GetAmuletBuyPrice(item.hp, itemLvl);
                break;

            case Item.TYPE_AMULET_SKILLS:
                item.name = GEM_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " SP Amulet";
                item.sp = itemLvl * 2;
                item.price = GetAmuletBuyPrice(item.sp, itemLvl);
                break;

            case Item.TYPE_AMULET_DUAL_HOLY:
                item.name = GEM_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Charm";
                // At level 4, 44 / 8 = 5 for both hp and sp, and the price is 2 + 70 + 16 = 88.
                item.hp = itemLvl * 11 / 8;
                item.sp = itemLvl * 11 / 8;
                item.price = GetAmuletBuyPrice(item.hp + item.sp, itemLvl);
                break;

            case Item.TYPE_RING_LUCK:
                item.name = GEM_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Luck Ring";
                // Level 3 gives crit 3 and price 20 + 33 + 9 = 62.
                item.critChance = itemLvl;
                item.price = GetRingBuyPrice(item.critChance, itemLvl);
                break;

            case Item.TYPE_RING_ATK:
                item.name = GEM_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Brute Ring";
                item.atk = itemLvl;
                item.price = GetRingBuyPrice(item.atk, itemLvl);
                break;

            case Item.TYPE_RING_POW:
                item.name = GEM_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Magic Ring";
                item.pow = itemLvl;
                item.price = GetRingBuyPrice(item.pow, itemLvl);
                break;

            case Item.TYPE_AMULET_UNIQUE:
                // The parity of the level picks the variant, and level 0 counts as even, giving
                // the Hero amulet. Level 4 gives each defence 6, price 18 * 21 = 378 and the name
                // "Hero Amulet +6"; level 3 gives hp and hpRegen 6, price 192 and the name "Regen
                // Amulet +6".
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

            case Item.TYPE_AMULET_LEGENDARY:
                // Level 3 gives hp, sp and hpRegen of 6 each and price 18 * 16 = 288; the name
                // shows the hpRegen value.
                item.hp = itemLvl * 2;
                item.sp = itemLvl * 2;
                item.hpRegen = itemLvl * 2;
                item.price = (item.hp + item.hpRegen + item.sp) * 16;
                item.name = "Rainbow Amulet +" + item.hpRegen;
                break;

            case Item.TYPE_RING_UNIQUE:
                // Both variants add one to movRange and 150 to the ring price; level 4 gives atk 4
                // and price 150 + 20 + 44 + 16 = 230.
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

            case Item.TYPE_RING_LEGENDARY:
                item.movRange = 1;
                item.atk = itemLvl;
                item.pow = itemLvl;
                // The ring price counts pow once even though atk gets the same value; level 4
                // gives 250 + 20 + 44 + 16 = 330.
                item.price = 250 + GetRingBuyPrice(item.pow, itemLvl);
                item.name = "Royal Ring +" + item.pow;
                break;

            case Item.TYPE_WPN_SWORD_UNIQUE:
                // Level 5 gives atk 17 and crit 5, so the price is 22 * 6 + 25 = 157.
                item.atk = 7 + itemLvl * 2;
                item.critChance = itemLvl;
                item.price = GetWpnBuyPrice(item.atk + item.critChance, itemLvl);
                item.name = "Rune " + BLADE_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case Item.TYPE_ARMOR_ROBE_LEGENDARY:
                item.name = "Utlimate " + CLOTH_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Robe";
                // Level 4 gives defMag and defPhy of 5 + 12 / 2 = 11 and defBow 9, priced at 31 *
                // 8 = 248.
                item.defMag = 5 + itemLvl * 3 / 2;
                item.defPhy = 5 + itemLvl * 3 / 2;
                item.defBow = 5 + itemLvl;
                item.price = (item.defMag + item.defPhy + item.defBow) * 8;
                break;

            case Item.TYPE_ARMOR_LEATHER_LEGENDARY:
                item.name = "Utlimate " + LEATHER_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Leather";
                item.defBow = 5 + itemLvl * 3 / 2;
                item.defMag = 5 + itemLvl * 3 / 2;
                item.defPhy = 5 + itemLvl * 1;
                item.price = (item.defMag + item.defPhy + item.defBow) * 8;
                break;

            case Item.TYPE_ARMOR_PLATE_LEGENDARY:
                item.name = "Ultimate " + METAL_ARMOR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                item.defPhy = 5 + itemLvl * 3 / 2;
                item.defBow = 5 + itemLvl * 3 / 2;
                item.defMag = 5 + itemLvl * 1;
                // Multiplier 9, one above the legendary robe and leather.
                item.price = (item.defMag + item.defPhy + item.defBow) * 9;
                break;

            case Item.TYPE_WPN_SPEAR_UNIQUE:
                // Level 5 gives atk 16 and defPhy 5, so the price is 21 * 6 + 25 = 151.
                item.atk = 6 + itemLvl * 2;
                item.defPhy = itemLvl;
                item.price = GetWpnBuyPrice(item.atk + item.defPhy, itemLvl);
                item.name = "Keen " + SPEAR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case Item.TYPE_WPN_BOW_UNIQUE:
                item.atk = 5 + itemLvl * 2;
                item.critChance = itemLvl;
                item.price = GetWpnBuyPrice(item.atk + item.critChance, itemLvl);
                item.name = "Elite " + BOW_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case Item.TYPE_WPN_STAFF_UNIQUE:
                // Level 5 gives pow 17, atk 5 and crit 5, so the price is 27 * 6 + 25 = 187.
                item.pow = 7 + itemLvl * 2;
                item.atk = itemLvl;
                item.critChance = itemLvl;
                item.price = GetWpnBuyPrice(item.pow + item.atk + item.critChance, itemLvl);
                item.name = "Grand " + STAFF_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case Item.TYPE_WPN_SWORD_LEGENDARY:
                item.atk = 7 + itemLvl * 2;
                item.critChance = itemLvl;
                item.price = GetWpnBuyPrice(item.atk + item.critChance, itemLvl);
                item.name = "Holy " + BLADE_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case Item.TYPE_WPN_SPEAR_LEGENDARY:
                item.atk = 6 + itemLvl * 2;
                item.defPhy = itemLvl;
                item.price = GetWpnBuyPrice(item.atk + item.defPhy, itemLvl);
                item.name = "Holy " + SPEAR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case Item.TYPE_WPN_BOW_LEGENDARY:
                item.atk = 5 + itemLvl * 2;
                item.critChance = itemLvl;
                item.price = GetWpnBuyPrice(item.atk + item.critChance, itemLvl);
                item.name = "Holy " + BOW_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case Item.TYPE_WPN_STAFF_LEGENDARY:
                item.pow = 7 + itemLvl * 2;
                // Level 5 gives pow 17, atk 13 and crit 5, so the price is 35 * 6 + 25 = 235.
                item.atk = 8 + itemLvl;
                item.critChance = itemLvl;
                item.price = GetWpnBuyPrice(item.pow + item.atk + item.critChance, itemLvl);
                item.name = "Holy " + STAFF_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                break;

            case Item.TYPE_ARMOR_ROBE_UNIQUE:
                item.name = "Superb " + CLOTH_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Tunic";
                // Two defences at multiplier 8; level 4 gives 11 each and price 176.
                item.defMag = 5 + itemLvl * 3 / 2;
                item.defPhy = 5 + itemLvl * 3 / 2;
                item.price = (item.defMag + item.defPhy) * 8;
                break;

            case Item.TYPE_ARMOR_LEATHER_UNIQUE:
                item.name = "Hardened " + LEATHER_QUALITY[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)] + " Suede";
                item.defBow = 5 + itemLvl * 3 / 2;
                item.defMag = 5 + itemLvl * 3 / 2;
                item.price = (item.defBow + item.defMag) * 8;
                break;

            case Item.TYPE_ARMOR_PLATE_UNIQUE:
                item.name = "Ancient " + METAL_ARMOR_TYPE[UnityEngine.Mathf.Min(ITEM_MAX_LEVEL, itemLvl)];
                item.defPhy = 5 + itemLvl * 3 / 2;
                item.defBow = 5 + itemLvl * 3 / 2;
                // Level 4 gives defPhy and defBow of 11 each, so the price is 22 * 9 = 198.
                item.price = (item.defPhy + item.defBow) * 9;
                break;

        }
        return item;
    }

    /// <summary>
    /// The price grows linearly with the stat total and with the square of the level, so at high
    /// levels the level term weighs heavily: level 18 adds 324 on its own.
    /// </summary>
    protected static int GetWpnBuyPrice(int baseDamage, int itemLvl)
    {
        return baseDamage * 6 + itemLvl * itemLvl;
    }

    /// <summary>
    /// Same shape as the weapon price, with a base of 2 and 7 per bonus point.
    /// </summary>
    protected static int GetAmuletBuyPrice(int baseBonus, int itemLvl)
    {
        return 2 + baseBonus * 7 + itemLvl * itemLvl;
    }

    /// <summary>
    /// Base 20 and 11 per bonus point, the most per point of the three helpers.
    /// </summary>
    protected static int GetRingBuyPrice(int baseBonus, int itemLvl)
    {
        return 20 + baseBonus * 11 + itemLvl * itemLvl;
    }

    /// <summary>
    /// Maps a catalog id to a slot; any id not listed falls through to the weapon slot.
    /// </summary>
    public static byte GetItemSlotForCatalogId(byte itemCatalogId)
    {
        switch(itemCatalogId)
        {
            //canvas item catalog id
            case Item.CATALOG_ID_SWORDS:
            case Item.CATALOG_ID_SPEARS:
            case Item.CATALOG_ID_BOWS:
            case Item.CATALOG_ID_STAFFS:
                return (byte)ItemSlot.weapon;

            case Item.CATALOG_ID_ROBES:
            case Item.CATALOG_ID_LEATHERS:
            case Item.CATALOG_ID_PLATES:
                return (byte)ItemSlot.armor;

            case Item.CATALOG_ID_RINGS:
                return (byte)ItemSlot.ring;

            case Item.CATALOG_ID_AMULETS:
                return (byte)ItemSlot.amulet;
        }

        // default
        return (byte)ItemSlot.weapon;
    }

    /// <summary>
    /// Unlike the catalog lookup, a type that is not listed, including 0, returns 255 rather than a
    /// slot, so callers must check for it before using the result as a slot.
    /// </summary>
    public static byte GetItemSlotForItemType(int itemType)
    {
        switch(itemType)
        {
            // weapon
            case Item.TYPE_WPN_SWORD:
            case Item.TYPE_WPN_SWORD_2:
            case Item.TYPE_WPN_SPEAR:
            case Item.TYPE_WPN_SPEAR_2:
            case Item.TYPE_WPN_BOW:
            case Item.TYPE_WPN_BOW_2:
            case Item.TYPE_WPN_STAFF:
            case Item.TYPE_WPN_STAFF_2:
            case Item.TYPE_WPN_SWORD_UNIQUE:
            case Item.TYPE_WPN_BOW_UNIQUE:
            case Item.TYPE_WPN_SPEAR_UNIQUE:
            case Item.TYPE_WPN_STAFF_UNIQUE:
            case Item.TYPE_WPN_SWORD_LEGENDARY:
            case Item.TYPE_WPN_SPEAR_LEGENDARY:
            case Item.TYPE_WPN_BOW_LEGENDARY:
            case Item.TYPE_WPN_STAFF_LEGENDARY:
                return (byte)ItemSlot.weapon;

            // armor
            case Item.TYPE_ARMOR_ROBE:
            case Item.TYPE_ARMOR_TUNIC:
            case Item.TYPE_ARMOR_LEATHER:
            case Item.TYPE_ARMOR_SUEDE:
            case Item.TYPE_ARMOR_PLATE:
            case Item.TYPE_ARMOR_CHAIN:
            case Item.TYPE_ARMOR_ROBE_UNIQUE:
            case Item.TYPE_ARMOR_LEATHER_UNIQUE:
            case Item.TYPE_ARMOR_PLATE_UNIQUE:
            case Item.TYPE_ARMOR_ROBE_LEGENDARY:
            case Item.TYPE_ARMOR_LEATHER_LEGENDARY:
            case Item.TYPE_ARMOR_PLATE_LEGENDARY:
                return (byte)ItemSlot.armor;

            // amulet
            case Item.TYPE_AMULET_HEALTH:
            case Item.TYPE_AMULET_SKILLS:
            case Item.TYPE_AMULET_DUAL_HOLY:
            case Item.TYPE_AMULET_UNIQUE:
            case Item.TYPE_AMULET_LEGENDARY:
                return (byte)ItemSlot.amulet;

            // ring
            case Item.TYPE_RING_LUCK:
            case Item.TYPE_RING_ATK:
            case Item.TYPE_RING_POW:
            case Item.TYPE_RING_UNIQUE:
            case Item.TYPE_RING_LEGENDARY:
                return (byte)ItemSlot.ring;
        }

        return 255;
    }

    /// <summary>
    /// Catalog frames are spaced four apart, from 0 to 32, and most item types use the frames just
    /// after their catalog's, such as 1 to 3 after the sword catalog's 0. Any other id gets 36.
    /// </summary>
    public static int GetFrameForCatalogId(int itemCatalogId)
    {
        switch (itemCatalogId)
        {
            case Item.CATALOG_ID_SWORDS:
                return 0;

            case Item.CATALOG_ID_SPEARS:
                return 4;

            case Item.CATALOG_ID_BOWS:
                return 8;

            case Item.CATALOG_ID_STAFFS:
                return 12;

            case Item.CATALOG_ID_ROBES:
                return 16;

            case Item.CATALOG_ID_LEATHERS:
                return 20;

            case Item.CATALOG_ID_PLATES:
                return 24;

            case Item.CATALOG_ID_AMULETS:
                return 28;

            case Item.CATALOG_ID_RINGS:
                return 32;
        }

        return 36;
    }

    /// <summary>
    /// Several types share a frame, such as the second and unique bows at 10. The legendary sword,
    /// spear and staff use 37 to 39, outside their catalog's group of four. Types not listed get
    /// 36, the same fallback as the catalog lookup.
    /// </summary>
    public static int GetFrameForItemType(int itemType)
    {
        switch (itemType)
        {
            case Item.TYPE_WPN_SWORD:
                return 1;

            case Item.TYPE_WPN_SWORD_2:
                return 2;

            case Item.TYPE_WPN_SWORD_UNIQUE:
                return 3;

            case Item.TYPE_WPN_SWORD_LEGENDARY:
                return 37;

            case Item.TYPE_WPN_SPEAR:
                return 5;

            case Item.TYPE_WPN_SPEAR_2:
                return 6;

            case Item.TYPE_WPN_SPEAR_UNIQUE:
                return 7;

            case Item.TYPE_WPN_SPEAR_LEGENDARY:
                return 38;

            case Item.TYPE_WPN_BOW:
                return 9;

            case Item.TYPE_WPN_BOW_2:
                return 10;

            case Item.TYPE_WPN_BOW_UNIQUE:
                return 10;
                
            case Item.TYPE_WPN_BOW_LEGENDARY:
                return 11;

            case Item.TYPE_WPN_STAFF:
                return 13;

            case Item.TYPE_WPN_STAFF_2:
                return 14;

            case Item.TYPE_WPN_STAFF_UNIQUE:
                return 15;

            case Item.TYPE_WPN_STAFF_LEGENDARY:
                return 39;

            case Item.TYPE_ARMOR_ROBE:
                return 17;

            case Item.TYPE_ARMOR_TUNIC:
                return 18;

            case Item.TYPE_ARMOR_ROBE_LEGENDARY:
                return 18;

            case Item.TYPE_ARMOR_ROBE_UNIQUE:
                return 19;

            case Item.TYPE_ARMOR_LEATHER:
                return 21;

            case Item.TYPE_ARMOR_SUEDE:
                return 22;

            case Item.TYPE_ARMOR_LEATHER_LEGENDARY:
                return 22;

            case Item.TYPE_ARMOR_LEATHER_UNIQUE:
                return 23;

            case Item.TYPE_ARMOR_PLATE:
                return 25;

            case Item.TYPE_ARMOR_CHAIN:
                return 26;

            case Item.TYPE_ARMOR_PLATE_LEGENDARY:
                return 26;

            case Item.TYPE_ARMOR_PLATE_UNIQUE:
                return 27;

            case Item.TYPE_AMULET_HEALTH:
                return 29;

            case Item.TYPE_AMULET_SKILLS:
                return 30;

            case Item.TYPE_AMULET_DUAL_HOLY:
                return 31;

            case Item.TYPE_AMULET_UNIQUE:
                return 31;

            case Item.TYPE_AMULET_LEGENDARY:
                return 30;

            case Item.TYPE_RING_LUCK:
                return 33;

            case Item.TYPE_RING_ATK:
                return 34;

            case Item.TYPE_RING_POW:
                return 35;

            case Item.TYPE_RING_UNIQUE:
                return 35;

            case Item.TYPE_RING_LEGENDARY:
                return 34;
        }

        return 36;
    }

    /// <summary>
    /// Gives the family word for a type regardless of tier; types not listed return "UNKNOWN".
    /// </summary>
    public static string GetItemTypeLabel(int itemType)
    {
        switch (itemType)
        {
            case Item.TYPE_WPN_SWORD:
                return "Sword";

            case Item.TYPE_WPN_SWORD_2:
                return "Sword";

            case Item.TYPE_WPN_SWORD_UNIQUE:
                return "Sword";

            case Item.TYPE_WPN_SWORD_LEGENDARY:
                return "Sword";

            case Item.TYPE_WPN_SPEAR:
                return "Spear";

            case Item.TYPE_WPN_SPEAR_2:
                return "Spear";

            case Item.TYPE_WPN_SPEAR_UNIQUE:
                return "Spear";

            case Item.TYPE_WPN_SPEAR_LEGENDARY:
                return "Spear";

            case Item.TYPE_WPN_BOW:
                return "Bow";

            case Item.TYPE_WPN_BOW_2:
                return "Bow";

            case Item.TYPE_WPN_BOW_UNIQUE:
                return "Bow";

            case Item.TYPE_WPN_BOW_LEGENDARY:
                return "Bow";

            case Item.TYPE_WPN_STAFF:
                return "Staff";

            case Item.TYPE_WPN_STAFF_2:
                return "Staff";

            case Item.TYPE_WPN_STAFF_UNIQUE:
                return "Staff";

            case Item.TYPE_WPN_STAFF_LEGENDARY:
                return "Staff";

            case Item.TYPE_ARMOR_ROBE:
                return "Robe";

            // Tunic, suede and chain get their own words, while the unique and legendary variants
            // of each family use the base family word.
            case Item.TYPE_ARMOR_TUNIC:
                return "Tunic";

            case Item.TYPE_ARMOR_ROBE_LEGENDARY:
                return "Robe";

            case Item.TYPE_ARMOR_ROBE_UNIQUE:
                return "Robe";

            case Item.TYPE_ARMOR_LEATHER:
                return "Leather";

            case Item.TYPE_ARMOR_SUEDE:
                return "Suede";

            case Item.TYPE_ARMOR_LEATHER_LEGENDARY:
                return "Leather";

            case Item.TYPE_ARMOR_LEATHER_UNIQUE:
                return "Leather";

            case Item.TYPE_ARMOR_PLATE:
                return "Plate";

            case Item.TYPE_ARMOR_CHAIN:
                return "Chain";

            case Item.TYPE_ARMOR_PLATE_LEGENDARY:
                return "Plate";

            case Item.TYPE_ARMOR_PLATE_UNIQUE:
                return "Plate";

            case Item.TYPE_AMULET_HEALTH:
                return "Amulet";

            case Item.TYPE_AMULET_SKILLS:
                return "Amulet";

            case Item.TYPE_AMULET_DUAL_HOLY:
                return "Amulet";

            case Item.TYPE_AMULET_UNIQUE:
                return "Amulet";

            case Item.TYPE_AMULET_LEGENDARY:
                return "Amulet";

            case Item.TYPE_RING_LUCK:
                return "Ring";

            case Item.TYPE_RING_ATK:
                return "Ring";

            case Item.TYPE_RING_POW:
                return "Ring";

            case Item.TYPE_RING_UNIQUE:
                return "Ring";

            case Item.TYPE_RING_LEGENDARY:
                return "Ring";
        }
        return "UNKNOWN";
    }

}

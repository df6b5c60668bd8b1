/*
 * Describes one equippable item as a set of stat bonuses plus a byte type id, and holds the id
 * tables that group those types. Type ids fall in three bands: standard 1 to 20, unique 50 to 58
 * and legendary 80 to 88. GetColor and Scenario's reward text both compare a type against those
 * band bounds. CATALOG maps each catalog id to the list of type ids it shows, and the two
 * attribute methods read the stat fields by an Attributes code.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////
// Class: Item
// An Item is a equippable + at least one of the attribute ( armor, weapon, accessory ).
// It may have offensive and defensive bonusses. Also hp can be improved.
/////////////////////////////////////////////////////////////

public class Item  {
	
	// Items
	public const byte TYPE_WPN_NONE = 255;
	public const byte TYPE_ARMOR_NONE = 254;
	/// <summary>
	/// Like the two markers above, 200 lies above LEGENDARY_ITEMS_MIN_ID, so GetColor would return
	/// the legendary colour for an item whose type held any of these three values.
	/// </summary>
	public const byte TYPE_ALL = 200;
	
	// Standard         	
	public const byte TYPE_WPN_SWORD = 1;
	public const byte TYPE_WPN_SWORD_2	= 2;
	public const byte TYPE_WPN_BOW = 3;
	public const byte TYPE_WPN_BOW_2 = 4;
	public const byte TYPE_WPN_SPEAR = 5;
	public const byte TYPE_WPN_SPEAR_2 = 6;
	public const byte TYPE_WPN_STAFF = 7;
	public const byte TYPE_WPN_STAFF_2 = 8;
	public const byte TYPE_ARMOR_ROBE = 9;
	public const byte TYPE_ARMOR_TUNIC = 10;
	public const byte TYPE_ARMOR_LEATHER = 11;
	public const byte TYPE_ARMOR_SUEDE = 12;
	public const byte TYPE_ARMOR_PLATE = 13;
	public const byte TYPE_ARMOR_CHAIN = 14;
	public const byte TYPE_AMULET_HEALTH = 15;
	public const byte TYPE_AMULET_SKILLS = 16;
	public const byte TYPE_AMULET_DUAL_HOLY = 17;
	public const byte TYPE_RING_LUCK = 18;
	public const byte TYPE_RING_POW = 19;
	public const byte TYPE_RING_ATK = 20;
	
	/// <summary>
	/// Inclusive upper bound of the standard band; GetColor treats every type from 0 up to and
	/// including 20 as standard.
	/// </summary>
	public const int STANDARD_ITEMS_MAX_ID = 20;
	
	// Unique                   
	public const int UNIQUE_ITEMS_MIN_ID = 50;
	
	public const byte TYPE_AMULET_UNIQUE = 50;
	public const byte TYPE_RING_UNIQUE = 51;
	public const byte TYPE_WPN_SWORD_UNIQUE = 52;
	public const byte TYPE_WPN_BOW_UNIQUE = 53;
	public const byte TYPE_WPN_SPEAR_UNIQUE = 54;
	public const byte TYPE_WPN_STAFF_UNIQUE = 55;
	public const byte TYPE_ARMOR_ROBE_UNIQUE = 56;
	public const byte TYPE_ARMOR_LEATHER_UNIQUE = 57;
	public const byte TYPE_ARMOR_PLATE_UNIQUE = 58;
	
	/// <summary>
	/// Ids 59 to 79 belong to no band, but GetColor's middle branch covers them the same way as
	/// unique ids, and DerivateRewards in Scenario gives them the unique prefix.
	/// </summary>
	public const int UNIQUE_ITEMS_MAX_ID = 58;
	
	// Legendary                   
	public const int LEGENDARY_ITEMS_MIN_ID = 80;
	
	public const byte TYPE_WPN_SWORD_LEGENDARY = 80;
	public const byte TYPE_WPN_BOW_LEGENDARY = 81;
	public const byte TYPE_WPN_SPEAR_LEGENDARY = 82;
	public const byte TYPE_WPN_STAFF_LEGENDARY = 83;
	public const byte TYPE_RING_LEGENDARY = 84;
	public const byte TYPE_AMULET_LEGENDARY = 85;
	public const byte TYPE_ARMOR_ROBE_LEGENDARY = 86;
	public const byte TYPE_ARMOR_LEATHER_LEGENDARY = 87;
	public const byte TYPE_ARMOR_PLATE_LEGENDARY = 88;
	
	public const int LEGENDARY_ITEMS_MAX_ID = 88;
	
	// Catalog
	public const byte CATALOG_ID_NONE = 0;
	
	/// <summary>
	/// Catalog ids are used as indexes into CATALOG, so each value must equal the position of its
	/// array there, running from 0 for NONE to 12 for all accessories; adding an id means inserting
	/// its array at the matching position.
	/// </summary>
	public const byte CATALOG_ID_ALL_WEAPONS = 1;
	public const byte CATALOG_ID_SWORDS = 2;
	public const byte CATALOG_ID_BOWS = 3;
	public const byte CATALOG_ID_SPEARS = 4;
	public const byte CATALOG_ID_STAFFS = 5;
	
	public const byte CATALOG_ID_ALL_ARMOR = 6;
	public const byte CATALOG_ID_ROBES = 7;
	public const byte CATALOG_ID_LEATHERS = 8;
	public const byte CATALOG_ID_PLATES = 9;
	
	public const byte CATALOG_ID_AMULETS = 10;
	public const byte CATALOG_ID_RINGS = 11;
	public const byte CATALOG_ID_ALL_ACCESSORIES = 12;
	
	// Main
	
	public string name = string.Empty;
	public byte type;
	public byte lvl;
	public int price;
	public string description = string.Empty;
	
	/// <summary>
	/// Stat bonuses that GetValueForAttributeType reads and GetPrimaryAttributeType compares; aggro
	/// is stored with them, but neither method reads it.
	/// </summary>
	public int hp;
	public int sp;
	
	public int atk;
	public int pow;
	
	public int defPhy;
	public int defMag; 
	public int defBow;
	
	public int aggro;
	public int critChance;
	public int movRange;
	
	public int hpRegen;
	
	public Item() {}
	
	// Access
 	public static byte[][] CATALOG = {
 		new byte[0],
		new byte[] { TYPE_WPN_SWORD, TYPE_WPN_SWORD_2, TYPE_WPN_SWORD_UNIQUE, TYPE_WPN_SWORD_LEGENDARY,
					 TYPE_WPN_SPEAR, TYPE_WPN_SPEAR_2, TYPE_WPN_SPEAR_UNIQUE, TYPE_WPN_SPEAR_LEGENDARY,
					 TYPE_WPN_BOW, TYPE_WPN_BOW_2, TYPE_WPN_BOW_UNIQUE, TYPE_WPN_BOW_LEGENDARY,
					 TYPE_WPN_STAFF, TYPE_WPN_STAFF_2, TYPE_WPN_STAFF_UNIQUE, TYPE_WPN_STAFF_LEGENDARY },
		new byte[] { TYPE_WPN_SWORD, TYPE_WPN_SWORD_2, TYPE_WPN_SWORD_UNIQUE, TYPE_WPN_SWORD_LEGENDARY },
		new byte[] { TYPE_WPN_BOW, TYPE_WPN_BOW_2, TYPE_WPN_BOW_UNIQUE, TYPE_WPN_BOW_LEGENDARY },
		new byte[] { TYPE_WPN_SPEAR, TYPE_WPN_SPEAR_2, TYPE_WPN_SPEAR_UNIQUE, TYPE_WPN_SPEAR_LEGENDARY },
		new byte[] { TYPE_WPN_STAFF, TYPE_WPN_STAFF_2, TYPE_WPN_STAFF_UNIQUE, TYPE_WPN_STAFF_LEGENDARY },
		new byte[] { TYPE_ARMOR_ROBE, TYPE_ARMOR_TUNIC, TYPE_ARMOR_ROBE_UNIQUE, TYPE_ARMOR_ROBE_LEGENDARY,
					 TYPE_ARMOR_LEATHER, TYPE_ARMOR_SUEDE, TYPE_ARMOR_LEATHER_UNIQUE, TYPE_ARMOR_LEATHER_LEGENDARY,
					 TYPE_ARMOR_PLATE, TYPE_ARMOR_CHAIN, TYPE_ARMOR_PLATE_UNIQUE, TYPE_ARMOR_PLATE_LEGENDARY },
		new byte[] { TYPE_ARMOR_ROBE, TYPE_ARMOR_TUNIC, TYPE_ARMOR_ROBE_UNIQUE, TYPE_ARMOR_ROBE_LEGENDARY },
		new byte[] { TYPE_ARMOR_LEATHER, TYPE_ARMOR_SUEDE, TYPE_ARMOR_LEATHER_UNIQUE, TYPE_ARMOR_LEATHER_LEGENDARY },
		new byte[] { TYPE_ARMOR_CHAIN, TYPE_ARMOR_PLATE, TYPE_ARMOR_PLATE_UNIQUE, TYPE_ARMOR_PLATE_LEGENDARY },
		new byte[] { TYPE_AMULET_HEALTH, TYPE_AMULET_SKILLS, TYPE_AMULET_DUAL_HOLY, TYPE_AMULET_UNIQUE, TYPE_AMULET_LEGENDARY },
		new byte[] { TYPE_RING_LUCK, TYPE_RING_POW, TYPE_RING_ATK, TYPE_RING_UNIQUE, TYPE_RING_LEGENDARY },
		new byte[] { TYPE_AMULET_HEALTH, TYPE_AMULET_SKILLS, TYPE_AMULET_DUAL_HOLY, TYPE_AMULET_UNIQUE, TYPE_AMULET_LEGENDARY,
					 TYPE_RING_ATK, TYPE_RING_POW, TYPE_RING_LUCK, TYPE_RING_UNIQUE, TYPE_RING_LEGENDARY }
	};
	
	/// <summary>
	/// Maps an Attributes code to its stat field. Any code without a case, aggro included since it
	/// has none, falls through to 0.
	/// </summary>
	public int GetValueForAttributeType(byte attributeType) {
		switch(attributeType){
			case Attributes.HP_MAX: return this.hp;  
			case Attributes.HP_REGEN: return this.hpRegen;  
			case Attributes.SP_MAX: return this.sp;  
			case Attributes.ATK: return this.atk;  
			case Attributes.POW: return this.pow; 
			case Attributes.CRIT: return this.critChance;  
			case Attributes.MOV_RG: return this.movRange;  
			case Attributes.DPHY: return this.defPhy;  
			case Attributes.DMAG: return this.defMag;  
			case Attributes.DBOW: return this.defBow;  
		}
		return 0;
	}
	
	/// <summary>
	/// Returns the Attributes code of the largest stat, scanning in the fixed order hp, hpRegen,
	/// sp, atk, pow, crit, movRange, defPhy, defMag, defBow. Only a strictly greater value replaces
	/// the current pick, so ties go to the earlier stat. For example, with atk 3, pow 3 and all
	/// else 0 it returns ATK. An item whose stats are all 0, or all no higher than hp, returns
	/// HP_MAX.
	/// </summary>
	public byte GetPrimaryAttributeType() {
		byte locAttributeType = Attributes.HP_MAX;
		int locValue = hp;
		if (this.hpRegen > locValue) {
			locValue = this.hpRegen;
			locAttributeType = Attributes.HP_REGEN;
		} 
		if (this.sp > locValue) {
			locValue = this.sp;
			locAttributeType = Attributes.SP_MAX;
		} 
		if (this.atk > locValue) {
			locValue = this.atk;
			locAttributeType = Attributes.ATK;
		} 
		if (this.pow > locValue) {
			locValue = this.pow;
			locAttributeType = Attributes.POW;
		} 
		if (this.critChance > locValue) {
			locValue = this.critChance;
			locAttributeType = Attributes.CRIT;
		} 
		if (this.movRange > locValue) {
			locValue = this.movRange;
			locAttributeType = Attributes.MOV_RG;
		} 
		if (this.defPhy > locValue) {
			locValue = this.defPhy;
			locAttributeType = Attributes.DPHY;
		} 
		if (this.defMag > locValue) {
			locValue = this.defMag;
			locAttributeType = Attributes.DMAG;
		} 
		if (this.defBow > locValue) {
			locValue = this.defBow;
			locAttributeType = Attributes.DBOW;
		} 
		return locAttributeType;
	}
	
	/// <summary>
	/// Picks the text colour from the type band. Type 20 gives COLOR_TEXT, 53 gives COLOR_BLUE and
	/// 85 gives COLOR_PURPLE. Every type from 80 up counts as legendary here.
	/// </summary>
	public int GetColor() {
		if (this.type <= STANDARD_ITEMS_MAX_ID) {
			return GameConfiguration.COLOR_TEXT;
		} else if (this.type >= LEGENDARY_ITEMS_MIN_ID) {
			return GameConfiguration.COLOR_PURPLE;
		} else {
			return GameConfiguration.COLOR_BLUE;
		}
	}
}

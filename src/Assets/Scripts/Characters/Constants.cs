public class Constants
{
	// z position of texts, icons and buttons in front of the panel backgrounds (-0.5) and the skill selector (-1.5)
	public const float POS_Z_FRONT_UI = -2.0f;

	// character inventory slots
	public const int INV_CURSOR_WEAPON = 0;
	/// <summary>
	/// Weapon to ring (0-3) also index chr.equipment in PanelCharacterInv.
	/// </summary>
	public const int INV_CURSOR_ARMOR = 1;
	public const int INV_CURSOR_AMULET = 2;
	public const int INV_CURSOR_RING = 3;
	/// <summary>
	/// Not a slot. Marks whole-kit actions such as Optimize and Unequip all;
	/// GetSelectedItemCatalogId maps it to CATALOG_ID_NONE.
	/// </summary>
	public const int INV_CURSOR_ALL = 4;

	// character skills
	public const int SKILLS_NO_SKILLS_DISPLAYABLE = 6;
	public const float SKILL_DESC_POS_Y = 0.74f;
	public const float WHITE_POPUP_FRAME_WIDTH = 0.62f;

	// messages
	public const string MSG_BOX_INFO = "Info";
	public const string MSG_CANT_SHOP = "Items can only be bought and sold in the camp.";
	public const string MSG_EQUIP_ALLY_CHRS_ONLY = "Only allied characters can be equipped.";
	public const string MSG_EQUIP_POOL_CHRS_ONLY = "Only characters in the pool can be equipped, not characters in a party.";
}

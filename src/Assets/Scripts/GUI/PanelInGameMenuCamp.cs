/*
 * A three-entry camp menu for save, load and exit, added in the order of ITEM_ constants 0 to 2.
 */
using UnityEngine;

public class PanelInGameMenuCamp : Menu
{
	public const int ITEM_SAVE_GAME = 0;
	public const int ITEM_LOAD_GAME = 1;
	public const int ITEM_EXIT = 2;

	protected override void AddMenuItems()
	{
		// Item i sits at y 0.19 + 0.125 * i.
		startPosY = 0.19f;
		buttonDistanceY = 0.125f;

		AddMenuItem(IMG_MENU_ICON_DEFAULT, "Save game");
		AddMenuItem(IMG_MENU_ICON_DEFAULT, "Load game");
		AddMenuItem(IMG_MENU_ICON_DEFAULT, "Exit to main menu");
	}
}

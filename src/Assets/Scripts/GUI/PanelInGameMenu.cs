/*
 * A five-entry in-game menu whose ITEM_ constants 0 to 4 follow the same order as the AddMenuItem
 * calls.
 */
using UnityEngine;

public class PanelInGameMenu : Menu
{
	public const int ITEM_CHARACTERS = 0;
	public const int ITEM_END_TURN = 1;
	public const int ITEM_MISSION = 2;
	public const int ITEM_RETREAT = 3;
	public const int ITEM_EXIT = 4;

	protected override void AddMenuItems()
	{
		// The items start at y 0.05 and are spaced 0.125 apart.
		startPosY = 0.05f;
		buttonDistanceY = 0.125f;

		AddMenuItem(IMG_MENU_ICON_DEFAULT, "Character Info");
		AddMenuItem(IMG_MENU_ICON_DEFAULT, "End turn");
		AddMenuItem(IMG_MENU_ICON_DEFAULT, "Mission Briefing");
		AddMenuItem(IMG_MENU_ICON_DEFAULT, "Retreat from battle");
		AddMenuItem(IMG_MENU_ICON_DEFAULT, "Exit to main menu");
	}
}

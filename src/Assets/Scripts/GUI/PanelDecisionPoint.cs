/*
 * A six-entry menu. Its ITEM_ constants 0 to 5 follow the order of the AddMenuItem calls, which
 * pair each icon with its label.
 */
using UnityEngine;

public class PanelDecisionPoint : Menu
{
	public const int ITEM_NEXT_SCENARIO = 0;
	public const int ITEM_EQUIP_ITEMS = 1;
	public const int ITEM_MANAGE_UNUSED_ITEMS = 2;
	public const int ITEM_ITEM_MERCHANT = 3;
	public const int ITEM_MERCENARIES = 4;
	public const int ITEM_TRAINING = 5;

	protected override void AddMenuItems()
	{
		// The first item sits at y 0.02, and each following one sits 0.115 further on.
		startPosY = 0.02f;
		buttonDistanceY = 0.115f;

		AddMenuItem("ap1.png", "Next scenario");
		AddMenuItem("ap3.png", "Equip items");
		AddMenuItem("ap4.png", "Manage unused items");
		AddMenuItem("ap2.png", "Item Merchant");
		AddMenuItem("ap5.png", "Mercenaries");
		AddMenuItem("ap6.png", "Training");
	}
}

public class GUIEquipInventoryChar
{
	/// <summary>
	/// INVALID is -1, kept apart from CONFIRM at 1.
	/// </summary>
	public enum CHOICE
	{
		INVALID = -1,
		CONFIRM = 1
	}
}

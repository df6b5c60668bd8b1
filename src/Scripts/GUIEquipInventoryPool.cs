public class GUIEquipInventoryPool
{
	/// <summary>
	/// INVALID at -1 is the only choice declared here.
	/// </summary>
	public enum CHOICE
	{
		INVALID = -1
	}
}

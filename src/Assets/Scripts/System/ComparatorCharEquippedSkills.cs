/// <summary>
/// Holds the sort key constant for ordering by id.
/// </summary>
public class ComparatorCharEquippedSkills {
	public const int SORT_BY_ID = 1;
}

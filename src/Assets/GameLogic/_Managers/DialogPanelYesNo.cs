/// <summary>
/// Gives the No button index 0 for yes/no dialog callers.
/// </summary>
public class DialogPanelYesNo {
	public const int NO_BUTTON = 0;
}

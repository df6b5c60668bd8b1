public class MatInfo
{
	public enum COL
	{
		WHITE_UI = GameConfiguration.COLOR_WHITE,
		NOCOLOR = 2
	}
}

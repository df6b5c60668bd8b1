/// <summary>
/// Holds a single buff constant, TURN, set to 1.
/// </summary>
public class BuffConstants {
	public const int TURN = 1;
}

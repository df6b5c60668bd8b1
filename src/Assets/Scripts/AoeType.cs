/// <summary>
/// Aoe type 5, which AoE.GetPattern maps to the eight-tile ring around the target.
/// </summary>
public class AoeType {
	public const int ChessAoe = 5;
}

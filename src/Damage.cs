/// <summary>
/// Holds one hit's damage amount and whether it was critical.
/// </summary>
public class Damage {

	public int amount;
	public bool flagCritical;
	
	public Damage() {
	}
}

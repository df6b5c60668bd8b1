/// <summary>
/// Holds only an item type and level, the two bytes GetItem takes.
/// </summary>
public class MiniItem
{
    public byte type;
    public byte lvl;
}

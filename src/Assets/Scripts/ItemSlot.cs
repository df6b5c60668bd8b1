// index into Char.equipment[]
public enum ItemSlot
{
	weapon = 0,
	armor = 1,
	amulet = 2,
	ring = 3
}

/// <summary>
/// Collects the walkable cells in the square of half-width range around the source that are within
/// range of the source and no farther from the target than the source is. Each cell is stored as a
/// Position with its distance to the target, and SortDistAsc puts the cells nearest the target
/// first.
/// </summary>
internal class AIApproachVector : FlexList
{
	public class Position
	{
		public Coord pos;

		public int distance;

		public Position(Coord pos, int distanceToTarget)
		{
			this.pos = pos;
			distance = distanceToTarget;
		}
	}

	public AIApproachVector(SystemRegistry reg, Coord sourcePos, int range, Coord targetPos)
	{
		for (int i = -range; i <= range; i++)
		{
			for (int j = -range; j <= range; j++)
			{
				var coord = new Coord(sourcePos.GetX() + i, sourcePos.GetY() + j);
				if (coord.GetDistance(targetPos) <= sourcePos.GetDistance(targetPos) && coord.GetDistance(sourcePos) <= range && reg.ce.IsWalkable(coord.GetX(), coord.GetY()))
				{
					var position = new Position(coord, coord.GetDistance(targetPos));
					Add(position);
				}
			}
		}
	}

	public void SortDistAsc()
	{
		Sort(LeqDistAsc);
	}

	protected new bool LeqDistAsc(object a, object b)
	{
		return ((Position)a).distance <= ((Position)b).distance;
	}
}

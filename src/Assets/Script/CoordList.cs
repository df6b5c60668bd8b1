using System.Collections.Generic;

public class CoordList : FlexList {

	public new Coord Get(int index) {
		return (Coord)this[index];
	}

	public int GetSize() {
		return Count;
	}

	public bool IsEmpty() {
		return Count == 0;
	}

	public Coord GetFirst() {
		return (Coord)FirstElement();
	}

	public Coord GetLast() {
		return (Coord)LastElement();
	}

	public Coord PopFirst() {
		Coord c = GetFirst();
		if (c != null) {
			RemoveAt(0);
		}
		return c;
	}

	public bool ContainsContent(int x, int y) {
		for (int i = 0; i < Count; i++) {
			if (Get(i).Equals(x, y)) {
				return true;
			}
		}
		return false;
	}

	public bool ContainsContent(Coord c) {
		return ContainsContent(c.GetX(), c.GetY());
	}

	public Coord GetClosestCoord(int x, int y) {
		Coord closest = null;
		for (int i = 0; i < Count; i++) {
			Coord c = Get(i);
			if (closest == null || c.GetDistance(x, y) < closest.GetDistance(x, y)) {
				closest = c;
			}
		}
		return closest;
	}

	public int GetMinDistance(Coord pos) {
		int min = int.MaxValue;
		for (int i = 0; i < Count; i++) {
			int d = Get(i).GetDistance(pos);
			if (d < min) {
				min = d;
			}
		}
		return min;
	}

	public void SortDistAsc(Coord pos) {
		Sort(new DelegateLeq(delegate(object a, object b) {
			return ((Coord)a).GetDistance(pos) <= ((Coord)b).GetDistance(pos);
		}));
	}

	//drops the positions a character stands on
	public void RemoveOccupied(SystemRegistry reg) {
		for (int i = Count - 1; i >= 0; i--) {
			if (reg.charList.Get(Get(i)) != null) {
				RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Shortest path from 'from' to 'to' in steps to the 4 neighbours, over the positions of this list only.
	/// The path holds every step after 'from' and ends on 'to'. Null if 'to' can't be reached
	/// (or only with more than 'range' steps; range -1: no limit).
	/// </summary>
	public CoordList GetWalkingPath(Coord from, Coord to, int range) {
		Dictionary<Coord, Coord> cameFrom = new Dictionary<Coord, Coord>();
		Dictionary<Coord, int> steps = new Dictionary<Coord, int>();
		Queue<Coord> open = new Queue<Coord>();
		Coord start = new Coord(from.GetX(), from.GetY());
		steps[start] = 0;
		open.Enqueue(start);

		while (open.Count > 0) {
			Coord c = open.Dequeue();
			if (c.Equals(to)) {
				CoordList path = new CoordList();
				while (!c.Equals(start)) {
					path.Insert(0, c);
					c = cameFrom[c];
				}
				return path;
			}
			if (range != -1 && steps[c] >= range) {
				continue;
			}
			Coord[] next = {
				new Coord(c.GetX(), c.GetY() - 1),
				new Coord(c.GetX() + 1, c.GetY()),
				new Coord(c.GetX(), c.GetY() + 1),
				new Coord(c.GetX() - 1, c.GetY())
			};
			foreach (Coord n in next) {
				if (steps.ContainsKey(n) || !ContainsContent(n)) {
					continue;
				}
				steps[n] = steps[c] + 1;
				cameFrom[n] = c;
				open.Enqueue(n);
			}
		}
		return null;
	}
}

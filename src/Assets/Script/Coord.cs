//A position on the tile grid (column x, row y; both start at 1).
public class Coord {

	private int x;
	private int y;

	public Coord() {
	}

	public Coord(int x, int y) {
		this.x = x;
		this.y = y;
	}

	public int GetX() {
		return x;
	}

	public int GetY() {
		return y;
	}

	public void Set(int x, int y) {
		this.x = x;
		this.y = y;
	}

	public void AddX(int d) {
		x += d;
	}

	public void AddY(int d) {
		y += d;
	}

	public bool Equals(int x, int y) {
		return this.x == x && this.y == y;
	}

	public override bool Equals(object o) {
		Coord c = o as Coord;
		if (c == null) {
			return false;
		}
		return Equals(c.x, c.y);
	}

	public override int GetHashCode() {
		return x * 1000 + y;
	}

	//number of steps without diagonal moves
	public int GetDistance(int x, int y) {
		return System.Math.Abs(this.x - x) + System.Math.Abs(this.y - y);
	}

	public int GetDistance(Coord c) {
		return GetDistance(c.x, c.y);
	}
}

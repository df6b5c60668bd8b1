/*
 * Turns a grid sprite's quad to face a target tile and can lift the sprite along a sine arc while
 * a move runs. Only the MoveToXY overload with the arc flag sets the arc height, so it must be
 * used to start an arcing move.
 */
using UnityEngine;

/**
 * A grid sprite turned towards its target tile, flying straight or in an arc.
 */
public class RotationSprite : GridSprite
{
	private const float ARC_HEIGHT_PER_TILE = 0.25f;

	private bool mFlagArc;
	private float mArcHeight;

	public void SetRotationTowardsXY(int x, int y)
	{
		float width = mTileGrid.GetTileWidthInWorldSpace();
		float height = mTileGrid.GetTileHeightInWorldSpace();
		// The row difference is inverted, so a target one tile east gives angle 0 and one row
		// number lower gives 90 degrees.
		double angle = System.Math.Atan2((mY - y) * height, (x - mX) * width);
		float cos = (float)System.Math.Cos(angle);
		float sin = (float)System.Math.Sin(angle);
		float centreX = width / 2f;
		float centreY = height / 2f;
		Vector3[] corners = { new Vector3(0f, 0f, 0f), new Vector3(width, 0f, 0f), new Vector3(0f, height, 0f), new Vector3(width, height, 0f) };
		Vector3[] vertices = new Vector3[4];
		for (int i = 0; i < 4; i++)
		{
			float dx = corners[i].x - centreX;
			float dy = corners[i].y - centreY;
			// Each corner is rotated around the quad's centre rather than its origin, so the
			// sprite stays on its tile.
			vertices[i] = new Vector3(centreX + dx * cos - dy * sin, centreY + dx * sin + dy * cos, 0f);
		}
		mesh.vertices = vertices;
	}

	public void MoveToXY(int x, int y, float speed, bool flagArc)
	{
		Vector3 fromWorld = transform.position;
		MoveToXY(x, y, speed);
		mFlagArc = flagArc;
		// The peak grows with distance at 0.25 tile heights per tile, so a throw over 4 tiles
		// rises one tile height.
		mArcHeight = ARC_HEIGHT_PER_TILE * GetTilesBetween(fromWorld, mMoveToWorld) * mTileGrid.GetTileHeightInWorldSpace();
	}

	public override void MyUpdate()
	{
		base.MyUpdate();
		if (mFlagArc && mFlagMoveActive)
		{
			float t = mTimeElapsedSinceMoveActivation / mMoveDuration;
			// sin(pi*t) is 0 at the start and end of the move and 1 halfway, so the arc peaks
			// mid-flight.
			transform.position = transform.position + new Vector3(0f, mArcHeight * (float)System.Math.Sin(System.Math.PI * t), 0f);
		}
	}
}

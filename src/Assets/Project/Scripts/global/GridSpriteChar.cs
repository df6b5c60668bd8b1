using UnityEngine;

/**
 * The sprite of a character. The character sheet has 4x4 frames:
 * 0 inactive, 1-3 standing, 4-6 dying, 7 portrait, 8-11 attack to the side (west, mirrored for east),
 * 12-13 attack north, 14-15 attack south.
 */
public class GridSpriteChar : GridSprite
{
	public static int[] STAND = { 1, 2, 3, 2 };
	public static int[] FROZEN = { 0 };
	public static int[] DEATH = { 4, 5, 6 };
	public static int[] ATTACK_EAST = { 8, 9, 10, 11 };
	public static int[] ATTACK_WEST = { 8, 9, 10, 11 };
	public static int[] ATTACK_NORTH = { 12, 13 };
	public static int[] ATTACK_SOUTH = { 14, 15 };

	private const float HALF_STEP_SPEED = 0.08f;

	private CoordList mPath;
	private float mPathSpeed;

	private bool mFlagTemporarySequence;
	private int[] mSavedFrameSequence;
	private float mSavedFrameSequenceSpeed;
	private bool mSavedFlagFlip;

	public void Init(TileGrid tileGrid, Material material)
	{
		GetComponent<Renderer>().sharedMaterial = material;
		Init(tileGrid);
	}

	public override void MyUpdate()
	{
		base.MyUpdate();
		if (mFlagTemporarySequence && GetFrameCycleFinished())
		{
			mFlagTemporarySequence = false;
			mFlagFlip = mSavedFlagFlip;
			mFrameSequenceSpeed = mSavedFrameSequenceSpeed;
			SetFrameSequence(mSavedFrameSequence);
		}
	}

	public override bool IsBusy()
	{
		return mFlagMoveActive || mFlagTemporarySequence;
	}

	public override void SetFrameSequence(int[] sequence)
	{
		mFlagTemporarySequence = false;
		base.SetFrameSequence(sequence);
	}

	/**
	 * Plays the sequence once, then returns to the sequence, speed and flipping shown before.
	 */
	public void SetFrameSequenceTemporary(int[] sequence, float speed, bool flip)
	{
		if (!mFlagTemporarySequence)
		{
			mSavedFrameSequence = mFrameSequence;
			mSavedFrameSequenceSpeed = mFrameSequenceSpeed;
			mSavedFlagFlip = mFlagFlip;
		}
		mFrameSequenceSpeed = speed;
		mFlagFlip = flip;
		base.SetFrameSequence(sequence);
		mFrameIndex = 0;
		UpdateFrame();
		mFlagTemporarySequence = true;
	}

	public void SetFlipVertically(bool flag)
	{
		mFlagFlip = flag;
		UpdateFrame();
	}

	/**
	 * The grid position is the end of the path at once; the sprite walks the path tile by tile.
	 */
	public void MoveAlongPath(CoordList path, float speed)
	{
		StopMove();
		if (path.IsEmpty())
		{
			return;
		}
		mPath = path;
		mPathSpeed = speed;
		Coord last = path.GetLast();
		mX = last.GetX();
		mY = last.GetY();
		StartNextPathStep();
	}

	private void StartNextPathStep()
	{
		Coord next = mPath.PopFirst();
		Vector3 toWorld = GetWorldPosition(next.GetX(), next.GetY());
		StartMove(toWorld, mPathSpeed * GetTilesBetween(transform.position, toWorld));
	}

	protected override void StopMove()
	{
		mPath = null;
		base.StopMove();
	}

	protected override void FinishMoveStep()
	{
		if (mPath != null && !mPath.IsEmpty())
		{
			StartNextPathStep();
			return;
		}
		mPath = null;
		base.FinishMoveStep();
	}

	/**
	 * Moves the sprite half way towards the tile (x, y) without changing its grid position;
	 * a half step to its own tile brings it back.
	 */
	public void HalfStepTo(int x, int y)
	{
		StopMove();
		Vector3 ownWorld = GetWorldPosition(mX, mY);
		StartMove(ownWorld + (GetWorldPosition(x, y) - ownWorld) * 0.5f, HALF_STEP_SPEED);
	}

	public void ExecuteActiveMovementImmediately()
	{
		if (!mFlagMoveActive)
		{
			return;
		}
		StopMove();
		transform.position = GetWorldPosition(mX, mY);
	}
}

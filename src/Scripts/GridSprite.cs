/*
 * Animates and moves a sprite drawn as a mesh of tile-sized quads on a TileGrid. An Init overload
 * runs first: it fetches the MeshFilter, resets frame and move state, counts frame rows from the
 * texture, and then either builds a one-quad mesh or adopts a pattern mesh. Each Update advances
 * the frame timer, rewriting the UVs of every quad to the current cell of the sprite sheet, and
 * interpolates the transform toward a move target. The sprite destroys its mesh and any material
 * copy it made when they are replaced, and again in Destroy.
 */
using UnityEngine;

/**
 * A sprite standing on a tile of the TileGrid. Its grid position changes at once when a move is
 * ordered; the transform follows over time (speed = seconds per tile).
 */
public class GridSprite : MonoBehaviour
{
	/// <summary>
	/// CalculateFrameRows and SetFrameUV divide by this value, so it must be at least 1 and must be
	/// set before Init.
	/// </summary>
	public int frameColsCount = 1;
	protected int frameRowsCount = 1;
	protected TileGrid mTileGrid;
	protected int mX;
	protected int mY;
	protected MeshFilter mf;
	protected Mesh mesh;
	protected Material ownMaterial;
	protected Vector2[] uv;
	/// <summary>
	/// Vertex count divided by 4; SetFrameUV writes the same frame into every quad.
	/// </summary>
	protected int mQuadsCount;

	/// <summary>
	/// Frame numbers in the sheet, counted row by row from the top left; mFrameIndex indexes this
	/// array.
	/// </summary>
	protected int[] mFrameSequence = { 0 };
	protected int mFrameIndex;
	protected float mFrameTimer;
	protected float mFrameSequenceSpeed = 0.1f;
	/// <summary>
	/// Set when the sequence wraps back to its first entry; only ResetState and SetFrameSequence
	/// clear it.
	/// </summary>
	protected bool mFlagFrameCycleFinished;
	protected bool mFlagFlip;
	protected bool mFlagRandomStartFrame;

	protected bool mFlagMoveActive;
	protected Vector3 mMoveFromWorld;
	protected Vector3 mMoveToWorld;
	protected float mMoveDuration;
	protected float mTimeElapsedSinceMoveActivation;

	/// <summary>
	/// Without a grid no mesh is built here; SetTileGrid builds it later.
	/// </summary>
	public void Init(TileGrid tileGrid)
	{
		ResetState(tileGrid);
		if (mTileGrid != null)
		{
			BuildMesh();
		}
	}

	/// <summary>
	/// The texture is set before ResetState so that CalculateFrameRows sees its size.
	/// </summary>
	public void Init(TileGrid tileGrid, Texture texture)
	{
		SetTexture(texture);
		Init(tileGrid);
	}

	/// <summary>
	/// Adopts the given mesh instead of a single quad, so patternMesh must not be null, because
	/// SetMesh reads its vertices. A null texture keeps the renderer's current material.
	/// </summary>
	public void Init(TileGrid tileGrid, Texture texture, Mesh patternMesh)
	{
		if (texture != null)
		{
			SetTexture(texture);
		}
		ResetState(tileGrid);
		SetMesh(patternMesh);
	}

	private void ResetState(TileGrid tileGrid)
	{
		mTileGrid = tileGrid;
		mf = GetComponent<MeshFilter>();
		mFrameSequence = new int[] { 0 };
		mFrameIndex = 0;
		mFrameTimer = 0f;
		mFlagFrameCycleFinished = false;
		mFlagMoveActive = false;
		CalculateFrameRows();
	}

	private void SetTexture(Texture texture)
	{
		Renderer rend = GetComponent<Renderer>();
		// Copies the shared material so that the texture change reaches only this renderer; the
		// copy made by an earlier call is destroyed once it has been replaced.
		Material material = new Material(rend.sharedMaterial);
		material.mainTexture = texture;
		rend.sharedMaterial = material;
		if (ownMaterial != null)
		{
			UnityEngine.Object.Destroy(ownMaterial);
		}
		ownMaterial = material;
	}

	// frames are square: the rows follow from the texture and the number of columns
	private void CalculateFrameRows()
	{
		frameRowsCount = 1;
		Material material = GetComponent<Renderer>().sharedMaterial;
		if (material != null && material.mainTexture != null)
		{
			Texture texture = material.mainTexture;
			// A sheet 512 wide and 256 high with 4 columns gives round(256*4/512) = 2 rows.
			frameRowsCount = Mathf.Max(1, (int)Mathf.Round((float)texture.height * frameColsCount / texture.width));
		}
	}

	// one quad of the size of a tile
	protected void BuildMesh()
	{
		Mesh previous = mesh;
		// The old mesh is destroyed only after the new one has been handed to the MeshFilter.
		SetMesh(GridMeshMaker.CreatePatternMesh(mTileGrid, new int[,] { { 0, 0 } }));
		if (previous != null)
		{
			UnityEngine.Object.Destroy(previous);
		}
	}

	private void SetMesh(Mesh quadsMesh)
	{
		mesh = quadsMesh;
		mQuadsCount = mesh.vertices.Length / 4;
		uv = new Vector2[4 * mQuadsCount];
		SetFrameUV();
		mesh.uv = uv;
		mf.mesh = mesh;
	}

	protected void SetFrameUV()
	{
		int frame = mFrameSequence[mFrameIndex];
		float uvWidth = 1f / (float)frameColsCount;
		float uvHeight = 1f / (float)frameRowsCount;
		// With 4 columns and 2 rows, frame 5 is column 1, row 1: left 0.25, right 0.5, top 1 - 0.5
		// = 0.5, bottom 0.
		float left = (float)(frame % frameColsCount) * uvWidth;
		float right = left + uvWidth;
		// Swapping left and right mirrors the frame horizontally.
		if (mFlagFlip)
		{
			left = right;
			right = left - uvWidth;
		}
		// Frame row 0 sits at the top of the texture, because UV y grows upward.
		float top = 1f - (float)(frame / frameColsCount) * uvHeight;
		for (int i = 0; i < mQuadsCount; i++)
		{
			uv[i * 4] = new Vector2(left, top - uvHeight);
			uv[i * 4 + 1] = new Vector2(right, top - uvHeight);
			uv[i * 4 + 2] = new Vector2(left, top);
			uv[i * 4 + 3] = new Vector2(right, top);
		}
	}

	protected void UpdateFrame()
	{
		// Before a mesh exists only the indices change; SetMesh writes the UVs later.
		if (mesh != null)
		{
			SetFrameUV();
			// The filled array has to be assigned to the mesh again to take effect.
			mesh.uv = uv;
		}
	}

	private void Update()
	{
		MyUpdate();
	}

	public virtual void MyUpdate()
	{
		mFrameTimer += Time.deltaTime;
		// The timer restarts at zero instead of carrying over the remainder, so at most one frame
		// advances per Update.
		if (mFrameTimer >= mFrameSequenceSpeed)
		{
			mFrameTimer = 0f;
			mFrameIndex++;
			if (mFrameIndex >= mFrameSequence.Length)
			{
				mFrameIndex = 0;
				mFlagFrameCycleFinished = true;
			}
			UpdateFrame();
		}
		if (mFlagMoveActive)
		{
			mTimeElapsedSinceMoveActivation += Time.deltaTime;
			// Once the elapsed time reaches the duration, the sprite snaps to the target. A zero
			// duration therefore ends the move on the first Update without dividing by zero.
			if (mTimeElapsedSinceMoveActivation >= mMoveDuration)
			{
				transform.position = mMoveToWorld;
				FinishMoveStep();
			}
			else
			{
				// Linear interpolation: halfway through a 0.4 s move, the sprite stands halfway
				// between start and target.
				transform.position = mMoveFromWorld + (mMoveToWorld - mMoveFromWorld) * (mTimeElapsedSinceMoveActivation / mMoveDuration);
			}
		}
	}

	protected virtual void FinishMoveStep()
	{
		mFlagMoveActive = false;
	}

	protected virtual void StopMove()
	{
		mFlagMoveActive = false;
	}

	/// <summary>
	/// The move starts from the current transform position, so a move ordered mid-way begins where
	/// the sprite stands.
	/// </summary>
	protected void StartMove(Vector3 toWorld, float duration)
	{
		mMoveFromWorld = transform.position;
		mMoveToWorld = toWorld;
		mMoveDuration = duration;
		mTimeElapsedSinceMoveActivation = 0f;
		mFlagMoveActive = true;
	}

	protected Vector3 GetWorldPosition(int x, int y)
	{
		// Keeps the sprite's current depth.
		return new Vector3(mTileGrid.GetWorldX(x), mTileGrid.GetWorldY(y), transform.position.z);
	}

	protected float GetTilesBetween(Vector3 from, Vector3 to)
	{
		// Distance measured in tiles: with 1-unit tiles, going from (0,0) to (3,-4) covers 5
		// tiles.
		float dx = (to.x - from.x) / mTileGrid.GetTileWidthInWorldSpace();
		float dy = (to.y - from.y) / mTileGrid.GetTileHeightInWorldSpace();
		return (float)System.Math.Sqrt(dx * dx + dy * dy);
	}

	public void SetTileGrid(TileGrid tileGrid)
	{
		mTileGrid = tileGrid;
		BuildMesh();
		// Replaces any pattern mesh with a single quad and then places the sprite on its stored
		// tile.
		transform.position = GetWorldPosition(mX, mY);
	}

	public void SetXY(int x, int y)
	{
		mX = x;
		mY = y;
		// Without a grid the transform stays where it is until SetTileGrid places it.
		StopMove();
		if (mTileGrid != null)
		{
			transform.position = GetWorldPosition(x, y);
		}
	}

	public void SetXY(Coord pos)
	{
		SetXY(pos.GetX(), pos.GetY());
	}

	public int GetX()
	{
		return mX;
	}

	public int GetY()
	{
		return mY;
	}

	public Coord GetXY()
	{
		return new Coord(mX, mY);
	}

	public float GetWidth()
	{
		return mTileGrid.GetTileWidthInWorldSpace();
	}

	public void MoveToXY(int x, int y, float speed)
	{
		StopMove();
		mX = x;
		mY = y;
		Vector3 toWorld = GetWorldPosition(x, y);
		// Speed 0.2 over 3 tiles gives a move lasting 0.6 s.
		StartMove(toWorld, speed * GetTilesBetween(transform.position, toWorld));
	}

	public virtual bool IsBusy()
	{
		return mFlagMoveActive;
	}

	public virtual void SetFrameSequence(int[] sequence)
	{
		mFrameSequence = sequence;
		mFrameIndex = 0;
		if (mFlagRandomStartFrame)
		{
			// The sequence needs at least one frame, because SetFrameUV reads
			// mFrameSequence[mFrameIndex].
			mFrameIndex = Randomizer.getInt(0, mFrameSequence.Length - 1);
		}
		mFrameTimer = 0f;
		mFlagFrameCycleFinished = false;
		UpdateFrame();
	}

	public void SetFrameSequenceSpeed(float speed)
	{
		mFrameSequenceSpeed = speed;
	}

	public bool GetFrameCycleFinished()
	{
		return mFlagFrameCycleFinished;
	}

	/**
	 * This and every later sequence starts at a random frame, so that sprites side by side do not
	 * animate in step.
	 */
	public void SetRandomStartFrame()
	{
		mFlagRandomStartFrame = true;
		mFrameIndex = Randomizer.getInt(0, mFrameSequence.Length - 1);
		UpdateFrame();
	}

	public void SetInvisible(bool flag)
	{
		// Hides only the renderer; Update keeps animating and moving the sprite, unlike
		// SetActive(false).
		GetComponent<Renderer>().enabled = !flag;
	}

	public void SetActive(bool flag)
	{
		gameObject.SetActive(flag);
	}

	public void Destroy()
	{
		// Returns at once if the game object is already gone; otherwise it frees the owned mesh
		// and material copy before the object itself.
		if (gameObject == null)
		{
			return;
		}
		if (mesh != null)
		{
			UnityEngine.Object.Destroy(mesh);
		}
		if (ownMaterial != null)
		{
			UnityEngine.Object.Destroy(ownMaterial);
		}
		UnityEngine.Object.Destroy(gameObject);
	}
}

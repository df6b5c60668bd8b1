/*
 * Draws one frame of a sprite sheet as a textured quad placed by screen fractions, with (0, 0) at
 * the top left and (1, 1) at the bottom right of an orthographic camera's view. Init must run
 * first: it reads the view size and game scale, computes the frame size in world units and builds
 * the mesh, which the frame, fill rate and material setters then update in place. Only the first
 * entry of the frame sequence is drawn; MyUpdate, called from Update, is the hook for subclasses.
 */
using UnityEngine;

public class ScreenSprite : MonoBehaviour
{
	public float scale = 1f;
	protected SystemRegistry mReg;
	protected Transform myTransform;
	protected float screenHeightHalf;
	protected float screenWidthHalf;
	protected float screenX;
	protected float screenY;
	protected float gameScaleX = 1f;
	protected float gameScaleY = 1f;
	protected int colsCount = 1;
	protected int rowsCount = 1;
	protected float spriteWidthInWorldSpace;
	protected float spriteHeightInWorldSpace;
	protected float fillRateHorizontally = 1f;
	protected float fillRateVertically = 1f;
	protected int[] frameSequence = { 0 };
	protected MeshFilter mf;
	protected Mesh mesh;
	protected Material ownMaterial;
	protected Vector3[] vertices;
	protected Vector2[] uv;

	protected static Vector3 BACK_VECTOR_3D = new Vector3(0f, 0f, -1f);

	public void Init(SystemRegistry reg, Camera usedCamera, int noOfCols, int noOfRows, Texture texture)
	{
		colsCount = noOfCols;
		rowsCount = noOfRows;
		Renderer rend = GetComponent<Renderer>();
		// The texture goes on a copy of the shared material so that other sprites using that
		// material keep their texture; this sprite owns the copy and destroys it in Destroy or on
		// the next textured Init.
		Material material = new Material(rend.sharedMaterial);
		material.mainTexture = texture;
		rend.sharedMaterial = material;
		if (ownMaterial != null)
		{
			UnityEngine.Object.Destroy(ownMaterial);
		}
		ownMaterial = material;
		Init(reg, usedCamera);
	}

	public void Init(SystemRegistry reg, Camera usedCamera)
	{
		mReg = reg;
		myTransform = transform;
		screenHeightHalf = usedCamera.orthographicSize;
		// Half width follows from the aspect ratio: orthographic size 5 on a 1920x1080 screen
		// gives 5 × 1.78 ≈ 8.89.
		screenWidthHalf = (float)Screen.width / (float)Screen.height * screenHeightHalf;
		gameScaleX = mReg.scaleX;
		gameScaleY = mReg.scaleY;
		mf = GetComponent<MeshFilter>();
		fillRateHorizontally = 1f;
		fillRateVertically = 1f;
		CalculateSize();
		BuildMesh();
	}

	private void Update()
	{
		MyUpdate();
	}

	public virtual void MyUpdate()
	{
	}

	protected void CalculateSize()
	{
		Texture texture = GetComponent<Renderer>().sharedMaterial.mainTexture;
		// One frame's world size: a 256-pixel wide texture with 4 columns, scale 1 and game scale
		// 0.01 gives 0.64 units.
		spriteWidthInWorldSpace = (float)texture.width / (float)colsCount * scale * gameScaleX;
		spriteHeightInWorldSpace = (float)texture.height / (float)rowsCount * scale * gameScaleY;
	}

	protected void BuildMesh()
	{
		if (mesh != null)
		{
			UnityEngine.Object.Destroy(mesh);
		}
		mesh = new Mesh();
		vertices = new Vector3[4];
		uv = new Vector2[4];
		int[] triangles = { 0, 2, 1, 2, 3, 1 };
		Vector3[] normals = { BACK_VECTOR_3D, BACK_VECTOR_3D, BACK_VECTOR_3D, BACK_VECTOR_3D };
		SetVertices();
		SetFrameUV();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.normals = normals;
		mesh.uv = uv;
		mf.mesh = mesh;
	}

	protected void SetVertices()
	{
		float width = spriteWidthInWorldSpace * fillRateHorizontally;
		float height = spriteHeightInWorldSpace * fillRateVertically;
		// The quad hangs down and to the right of the transform, so SetPosition places its top
		// left corner.
		vertices[0] = new Vector3(0f, -height, 0f);
		vertices[1] = new Vector3(width, -height, 0f);
		vertices[2] = new Vector3(0f, 0f, 0f);
		vertices[3] = new Vector3(width, 0f, 0f);
	}

	protected void SetFrameUV()
	{
		int frame = GetFrame();
		float uvWidth = 1f / (float)colsCount;
		float uvHeight = 1f / (float)rowsCount;
		// Frames count row by row from the top: with 4x4 frames, frame 6 is column 2, row 1, so u
		// runs from 0.5 to 0.75 and v from 0.5 to 0.75.
		float left = (float)(frame % colsCount) * uvWidth;
		float top = 1f - (float)(frame / colsCount) * uvHeight;
		uv[0] = new Vector2(left, top - uvHeight);
		uv[1] = new Vector2(left + uvWidth, top - uvHeight);
		uv[2] = new Vector2(left, top);
		uv[3] = new Vector2(left + uvWidth, top);
	}

	public virtual void SetPosition(float x, float y, float z)
	{
		screenX = x;
		screenY = y;
		// x = 0.5 maps to world x 0, and y grows downwards, with y = 0 at the top of the view.
		transform.position = new Vector3(-screenWidthHalf + x * 2f * screenWidthHalf, screenHeightHalf - y * 2f * screenHeightHalf, z);
	}

	public float GetX()
	{
		return screenX;
	}

	public float GetY()
	{
		return screenY;
	}

	public float GetCenterX()
	{
		return 0.5f - GetWidthInScreenSpace() / 2f;
	}

	public float GetCenterY()
	{
		return 0.5f - GetHeightInScreenSpace() / 2f;
	}

	public float GetWidthInScreenSpace()
	{
		return spriteWidthInWorldSpace / (2f * screenWidthHalf);
	}

	public float GetHeightInScreenSpace()
	{
		return spriteHeightInWorldSpace / (2f * screenHeightHalf);
	}

	public bool HitTest(Vector3 mousePosition)
	{
		float x = mousePosition.x / Screen.width;
		// Mouse pixels count from the bottom, so y is flipped into the top-down screen fractions;
		// the rectangle uses the full frame size and ignores fill rates.
		float y = (Screen.height - mousePosition.y) / Screen.height;
		return x >= screenX && x <= screenX + GetWidthInScreenSpace() && y >= screenY && y <= screenY + GetHeightInScreenSpace();
	}

	/**
	 * Hit test on the sprite widened to the right screen border; the margins are
	 * fractions of the sprite's width (left) and height (above and below).
	 */
	public bool HitTestRightAll(Vector3 mousePosition, float marginX, float marginY)
	{
		float x = mousePosition.x / Screen.width;
		float y = (Screen.height - mousePosition.y) / Screen.height;
		float width = GetWidthInScreenSpace();
		float height = GetHeightInScreenSpace();
		// No right bound is checked, so every point to the right of the widened left edge counts
		// as a hit.
		return x >= screenX - width * marginX && y >= screenY - height * marginY && y <= screenY + height * (1f + marginY);
	}

	public void SetFrameSequence(int[] sequence)
	{
		frameSequence = sequence;
		if (mesh != null)
		{
			SetFrameUV();
			mesh.uv = uv;
		}
	}

	public int GetFrame()
	{
		return frameSequence[0];
	}

	public void ReplaceFirstFrame(int frame)
	{
		// Works on a copy so that a sequence array shared with other sprites is not changed.
		int[] sequence = (int[])frameSequence.Clone();
		sequence[0] = frame;
		SetFrameSequence(sequence);
	}

	public void SetFillRateHorizontally(float rate)
	{
		// Only the vertices shrink; the UVs still span the whole frame, so the frame is squeezed
		// rather than cut off.
		fillRateHorizontally = rate;
		SetVertices();
		mesh.vertices = vertices;
	}

	public void SetFillRateVertically(float rate)
	{
		fillRateVertically = rate;
		SetVertices();
		mesh.vertices = vertices;
	}

	public void ChangeMaterial(Material material)
	{
		GetComponent<Renderer>().sharedMaterial = material;
		CalculateSize();
		SetVertices();
		mesh.vertices = vertices;
	}

	public void SetActive(bool flag)
	{
		gameObject.SetActive(flag);
	}

	public void Destroy()
	{
		// A destroyed object compares equal to null in Unity, so a second call returns here.
		if (gameObject == null)
		{
			return;
		}
		// A mesh and material created at runtime are not freed with the GameObject, so they are
		// destroyed here.
		UnityEngine.Object.Destroy(mesh);
		if (ownMaterial != null)
		{
			UnityEngine.Object.Destroy(ownMaterial);
		}
		UnityEngine.Object.Destroy(gameObject);
	}
}

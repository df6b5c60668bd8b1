/*
 * Draws a string as a mesh with one textured quad per character, cut from a font atlas described
 * by charBounds and the size fields, which this class reads but never assigns. InitBase must run
 * first to fix the camera half extents and scales. Each SetText variant then stores the text, may
 * compute wrap points, grows the buffers when needed and rebuilds the mesh. For char-by-char
 * display, every quad is laid out with empty UVs, and Update fills them in one at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class ScreenFontBaseClass : MonoBehaviour
{
	protected const int OFFSET_INDEX = 0;
	protected const int LENGTH_INDEX = 1;
	public string text = string.Empty;
	public float kerning;
	public float scale = 1f;
	protected float globalScale = 1f;
	public float speedCharByChar = 0.02f;
	public int renderQueue;
	public Material[] colorMaterial;
	protected int colorIndex;
	protected int color;
	protected int MAX_INDEX;
	/// <summary>
	/// Atlas row width in pixels: dividing a character's offset by it gives the atlas row, and the
	/// remainder gives the pixel column.
	/// </summary>
	protected int LINE_BREAK_AT_PIXEL;
	protected int NUMBER_OR_ROWS;
	protected float FONT_HEIGHT_IN_PIXEL;
	protected int[,] charBounds;
	protected float uvHeightChar;
	protected float textWidthInWorldSpace;
	protected float lineSpace;
	protected MeshFilter mf;
	protected Mesh mesh;
	protected Vector3[] vertices;
	protected int[] triangles;
	protected Vector3[] normals;
	protected Vector2[] uv;
	protected Camera theCamera;
	protected float screenHeightHalf;
	protected float screenWidthHalf;
	protected float screenX;
	protected float screenY;
	/// <summary>
	/// Each entry is one more than the index of the character that begins a new line, and BuildMesh
	/// consumes the entries in order.
	/// </summary>
	protected List<int> lineBreaks = new List<int>();
	protected bool flagCharByCharDisplay;
	protected int charByCharCounter;
	protected float charByCharTimer;
	protected bool flagFlushRemainingChars;
	protected SystemRegistry mReg;
	public bool orthoViewFont = true;
	protected float gameScaleX = 1f;
	protected float gameScaleY = 1f;
	/// <summary>
	/// Starts at 0, so the first SetText always allocates.
	/// </summary>
	protected int currNumberOfQuads;

	protected static Vector3 BACK_VECTOR_3D = new Vector3(0f, 0f, -1f);

	protected ScreenFontBaseClass()
	{
	}

	/// <summary>
	/// Must run before any SetText, since it creates the mesh and finds the MeshFilter. The half
	/// width comes from the aspect ratio: 1920 by 1080 with orthographic size 5 gives about 8.89.
	/// NUMBER_OR_ROWS must already be set.
	/// </summary>
	protected void InitBase(SystemRegistry reg, Camera usedCamera)
	{
		mReg = reg;
		mesh = new Mesh();
		mesh.Clear();
		theCamera = usedCamera;
		screenHeightHalf = theCamera.orthographicSize;
		screenWidthHalf = (float)Screen.width / (float)Screen.height * screenHeightHalf;
		if (orthoViewFont)
		{
			gameScaleX = mReg.scaleX;
			gameScaleY = mReg.scaleY;
		}
		mf = GetComponent<MeshFilter>();
		uvHeightChar = 1f / (float)NUMBER_OR_ROWS;
	}

	private void Start()
	{
		// Changing sharedMaterial affects every renderer that shares it.
		if (renderQueue != 0)
		{
			GetComponent<MeshRenderer>().GetComponent<Renderer>().sharedMaterial.renderQueue = renderQueue;
		}
	}

	private void Update()
	{
		// Each time the timer reaches speedCharByChar, one more character gets its UVs. The timer
		// starts full, so the first character shows on the first frame.
		if (flagCharByCharDisplay)
		{
			charByCharTimer += Time.deltaTime;
			if (charByCharTimer >= speedCharByChar)
			{
				if (charByCharCounter < text.Length)
				{
					AddNextCharUVMap(charByCharCounter, text[charByCharCounter]);
				}
				charByCharCounter++;
				charByCharTimer = 0f;
				mesh.uv = uv;
				if (charByCharCounter >= text.Length)
				{
					SwitchOffCharByCharDisplay();
				}
				else if (text[charByCharCounter] == ' ')
				{
					// Preloading the timer makes a space appear on the next frame without the
					// usual delay.
					charByCharTimer = speedCharByChar;
				}
			}
			if (flagFlushRemainingChars)
			{
				while (charByCharCounter < text.Length)
				{
					AddNextCharUVMap(charByCharCounter, text[charByCharCounter]);
					charByCharCounter++;
				}
				mesh.uv = uv;
				SwitchOffCharByCharDisplay();
			}
		}
	}

	public void SwitchOffCharByCharDisplay()
	{
		flagCharByCharDisplay = false;
		flagFlushRemainingChars = false;
		charByCharTimer = 0f;
		charByCharCounter = 0;
	}

	/// <summary>
	/// Maps screen fractions to world space: x 0 is the left edge, y 0 is the top, and 0.5, 0.5
	/// lands on world x 0, y 0.
	/// </summary>
	public void SetPosition(float x, float y, float z)
	{
		screenX = x;
		screenY = y;
		transform.position = new Vector3(-screenWidthHalf + x * 2f * screenWidthHalf, screenHeightHalf - y * 2f * screenHeightHalf, z);
	}

	/// <summary>
	/// Empty text becomes a space so BuildMesh has a quad to lay out. With lineBreaks cleared,
	/// everything stays on one line. Buffers only grow.
	/// </summary>
	public void SetText(string newText)
	{
		if (string.IsNullOrEmpty(newText))
		{
			newText = " ";
		}
		text = newText;
		lineBreaks.Clear();
		if (text.Length > currNumberOfQuads)
		{
			AllocateMeshMemory(text.Length);
		}
		BuildMesh(text, 0f);
	}

	/// <summary>
	/// The width and gap are screen fractions, scaled to world units by the full screen width or
	/// height.
	/// </summary>
	public void SetText(string newText, float maxTextWidth, float spaceBetweenLines)
	{
		if (string.IsNullOrEmpty(newText))
		{
			newText = " ";
		}
		text = newText;
		lineSpace = spaceBetweenLines;
		CalculateLineBreaks(maxTextWidth * screenWidthHalf * 2f);
		if (text.Length > currNumberOfQuads)
		{
			AllocateMeshMemory(text.Length);
		}
		BuildMesh(text, spaceBetweenLines * screenHeightHalf * 2f);
	}

	/// <summary>
	/// Lays out the text now so size queries are right at once, but BuildMesh leaves the UVs empty
	/// for Update to fill.
	/// </summary>
	public void SetTextForCharByCharDisplay(string newText, float maxTextWidth, float spaceBetweenLines)
	{
		if (newText.Equals(string.Empty))
		{
			newText = " ";
		}
		flagCharByCharDisplay = true;
		charByCharTimer = speedCharByChar;
		charByCharCounter = 0;
		flagFlushRemainingChars = false;
		text = newText;
		lineSpace = spaceBetweenLines;
		CalculateLineBreaks(maxTextWidth * screenWidthHalf * 2f);
		if (text.Length > currNumberOfQuads)
		{
			AllocateMeshMemory(text.Length);
		}
		BuildMesh(text, spaceBetweenLines * screenHeightHalf * 2f);
	}

	public void FlushCharByCharText()
	{
		flagFlushRemainingChars = true;
	}

	public void SetColorMaterial(int index)
	{
		if (colorIndex == index)
		{
			return;
		}
		// The old render queue is copied onto the new material. An out-of-range index still
		// becomes colorIndex, and the material stays unchanged.
		if (index < colorMaterial.Length)
		{
			int renderQueue = mf.GetComponent<Renderer>().sharedMaterial.renderQueue;
			mf.GetComponent<Renderer>().sharedMaterial = colorMaterial[index];
			mf.GetComponent<Renderer>().sharedMaterial.renderQueue = renderQueue;
		}
		colorIndex = index;
	}

	public float GetX()
	{
		return screenX;
	}

	public float GetY()
	{
		return screenY;
	}

	/// <summary>
	/// Returns the left x that centers the text on 0.5, so a width of 0.2 gives 0.4. The next three
	/// do the same around 0.3, 0.7 and 0.46.
	/// </summary>
	public float GetCenterX()
	{
		return 0.5f - GetWidthInScreenSpace() / 2f;
	}

	public float GetLeftCenterX()
	{
		return 0.3f - GetWidthInScreenSpace() / 2f;
	}

	public float GetRightCenterX()
	{
		return 0.7f - GetWidthInScreenSpace() / 2f;
	}

	public float GetCenterXBattelfield()
	{
		return 0.46f - GetWidthInScreenSpace() / 2f;
	}

	public float GetCenterY()
	{
		return 0.5f - GetHeightInScreenSpace() / 2f;
	}

	public float GetWidthInScreenSpace()
	{
		return textWidthInWorldSpace / (2f * screenWidthHalf);
	}

	public float GetHeightInScreenSpace()
	{
		return GetTextHeightInWorldSpace() / (2f * screenHeightHalf);
	}

	public float GetTextWidthInWorldSpace()
	{
		return textWidthInWorldSpace;
	}

	/// <summary>
	/// Two breaks give three character heights plus two gaps of lineSpace.
	/// </summary>
	public float GetTextHeightInWorldSpace()
	{
		return FONT_HEIGHT_IN_PIXEL * gameScaleY * scale * globalScale * (float)(lineBreaks.Count + 1) + lineSpace * screenHeightHalf * 2f * (float)lineBreaks.Count;
	}

	/// <summary>
	/// Vertices run bottom-left, bottom-right, top-left, top-right, so quad 0 is drawn as triangles
	/// 0,2,1 and 2,3,1. The old mesh is destroyed first.
	/// </summary>
	protected void AllocateMeshMemory(int numberOfQuads)
	{
		if (mesh != null)
		{
			UnityEngine.Object.Destroy(mesh);
		}
		mesh = new Mesh();
		currNumberOfQuads = numberOfQuads;
		vertices = new Vector3[4 * numberOfQuads];
		triangles = new int[6 * numberOfQuads];
		normals = new Vector3[4 * numberOfQuads];
		uv = new Vector2[4 * numberOfQuads];
		for (int i = 0; i < numberOfQuads; i++)
		{
			vertices[i * 4] = new Vector3(0f, 0f, 0f);
			vertices[i * 4 + 1] = new Vector3(0f, 0f, 0f);
			vertices[i * 4 + 2] = new Vector3(0f, 0f, 0f);
			vertices[i * 4 + 3] = new Vector3(0f, 0f, 0f);
			uv[i * 4] = new Vector2(0f, 0f);
			uv[i * 4 + 1] = new Vector2(0f, 0f);
			uv[i * 4 + 2] = new Vector2(0f, 0f);
			uv[i * 4 + 3] = new Vector2(0f, 0f);
			triangles[i * 6] = i * 4;
			triangles[i * 6 + 1] = i * 4 + 2;
			triangles[i * 6 + 2] = i * 4 + 1;
			triangles[i * 6 + 3] = i * 4 + 2;
			triangles[i * 6 + 4] = i * 4 + 3;
			triangles[i * 6 + 5] = i * 4 + 1;
			normals[i * 4] = BACK_VECTOR_3D;
			normals[i * 4 + 1] = BACK_VECTOR_3D;
			normals[i * 4 + 2] = BACK_VECTOR_3D;
			normals[i * 4 + 3] = BACK_VECTOR_3D;
		}
	}

	/// <summary>
	/// When the current line plus the current word reaches maxTextWidth, the break goes at the
	/// word's start. A space closes the word into the line, and '^' breaks at itself, so "ab^cd"
	/// gives the entry 3.
	/// </summary>
	protected void CalculateLineBreaks(float maxTextWidth)
	{
		lineBreaks = new List<int>();
		int length = text.Length;
		float wordWidth = 0f;
		float lineWidth = 0f;
		int wordStart = 0;
		for (int i = 0; i < length; i++)
		{
			float charWidth = GetCharWidth(text[i]) * gameScaleX * scale * globalScale;
			wordWidth += charWidth + kerning * gameScaleX * scale * globalScale;
			if (lineWidth + wordWidth >= maxTextWidth)
			{
				lineBreaks.Add(wordStart + 1);
				lineWidth = 0f;
			}
			if (text[i] == ' ')
			{
				wordStart = i + 1;
				lineWidth += wordWidth;
				wordWidth = 0f;
			}
			if (text[i] == '^')
			{
				lineBreaks.Add(i + 1);
				wordWidth = 0f;
				lineWidth = 0f;
			}
		}
	}

	protected void BuildMesh(string newText, float spaceBetweenLines)
	{
		if (newText.Length == 0)
		{
			return;
		}
		mesh.Clear(false);
		int quadIndex = 0;
		float x = 0f;
		float y = 0f;
		int lineBreakIndex = 0;
		int count = lineBreaks.Count;
		textWidthInWorldSpace = 0f;
		foreach (char c in newText)
		{
			float charWidth = GetCharWidth(c) * gameScaleX * scale * globalScale;
			float charHeight = FONT_HEIGHT_IN_PIXEL * gameScaleY * scale * globalScale;
			// A break resets x, drops y by a character height plus the line gap, and keeps the
			// widest line as textWidthInWorldSpace.
			if (lineBreakIndex < count && quadIndex + 1 == lineBreaks[lineBreakIndex])
			{
				if (textWidthInWorldSpace < x)
				{
					textWidthInWorldSpace = x;
				}
				x = 0f;
				y -= charHeight + spaceBetweenLines;
				lineBreakIndex++;
			}
			// '^' takes a quad slot but leaves x where it is.
			if (c == '^')
			{
				uv[quadIndex * 4] = new Vector2(0f, 0f);
				uv[quadIndex * 4 + 1] = new Vector2(0f, 0f);
				uv[quadIndex * 4 + 2] = new Vector2(0f, 0f);
				uv[quadIndex * 4 + 3] = new Vector2(0f, 0f);
				quadIndex++;
			}
			else
			{
				// Ortho text hangs below y so lines stack downward. Otherwise glyphs stand on y 0
				// and the line offset is ignored.
				if (orthoViewFont)
				{
					vertices[quadIndex * 4].Set(x, y - charHeight, 0f);
					vertices[quadIndex * 4 + 1].Set(x + charWidth, y - charHeight, 0f);
					vertices[quadIndex * 4 + 2].Set(x, y, 0f);
					vertices[quadIndex * 4 + 3].Set(x + charWidth, y, 0f);
				}
				else
				{
					vertices[quadIndex * 4].Set(x, 0f, 0f);
					vertices[quadIndex * 4 + 1].Set(x + charWidth, 0f, 0f);
					vertices[quadIndex * 4 + 2].Set(x, charHeight, 0f);
					vertices[quadIndex * 4 + 3].Set(x + charWidth, charHeight, 0f);
				}
				if (flagCharByCharDisplay)
				{
					uv[quadIndex * 4] = new Vector2(0f, 0f);
					uv[quadIndex * 4 + 1] = new Vector2(0f, 0f);
					uv[quadIndex * 4 + 2] = new Vector2(0f, 0f);
					uv[quadIndex * 4 + 3] = new Vector2(0f, 0f);
				}
				else
				{
					AddNextCharUVMap(quadIndex, c);
				}
				quadIndex++;
				x += charWidth + kerning * gameScaleX * scale * globalScale;
			}
		}
		if (textWidthInWorldSpace < x)
		{
			textWidthInWorldSpace = x;
		}
		// Quads left over from longer earlier text get zero UVs so they draw nothing.
		int noOfQuads = vertices.Length / 4;
		for (int j = quadIndex; j < noOfQuads; j++)
		{
			uv[quadIndex * 4].Set(0f, 0f);
			uv[quadIndex * 4 + 1].Set(0f, 0f);
			uv[quadIndex * 4 + 2].Set(0f, 0f);
			uv[quadIndex * 4 + 3].Set(0f, 0f);
			quadIndex++;
		}
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.normals = normals;
		mesh.uv = uv;
		mf.mesh = mesh;
	}

	protected void AddNextCharUVMap(int counter, char c)
	{
		float yLowerBoundary = GetYLowerBoundary(c);
		float xLeftBoundary = GetXLeftBoundary(c);
		float uvWidthChar = GetUvWidthChar(c);
		if (c == '^')
		{
			uv[counter * 4].Set(0f, 0f);
			uv[counter * 4 + 1].Set(0f, 0f);
			uv[counter * 4 + 2].Set(0f, 0f);
			uv[counter * 4 + 3].Set(0f, 0f);
		}
		else
		{
			uv[counter * 4].Set(xLeftBoundary, yLowerBoundary);
			uv[counter * 4 + 1].Set(xLeftBoundary + uvWidthChar, yLowerBoundary);
			uv[counter * 4 + 2].Set(xLeftBoundary, yLowerBoundary + uvHeightChar);
			uv[counter * 4 + 3].Set(xLeftBoundary + uvWidthChar, yLowerBoundary + uvHeightChar);
		}
	}

	/// <summary>
	/// Integer division gives the atlas row, and color shifts it further. UV v runs from the bottom
	/// up, so row 0 of 4 rows starts at 0.75.
	/// </summary>
	protected float GetYLowerBoundary(char c)
	{
		int row = GetCharOffsetWithoutLineBreak(c) / LINE_BREAK_AT_PIXEL;
		row += color;
		return uvHeightChar * (NUMBER_OR_ROWS - 1 - row);
	}

	/// <summary>
	/// With LINE_BREAK_AT_PIXEL at 256, an offset of 300 lies in row 1 at u 44/256.
	/// </summary>
	protected float GetXLeftBoundary(char c)
	{
		return (float)GetCharOffset(c) / LINE_BREAK_AT_PIXEL;
	}

	protected float GetUvWidthChar(char c)
	{
		return (float)GetCharWidth(c) / LINE_BREAK_AT_PIXEL;
	}

	protected int GetCharOffset(char c)
	{
		if (c - 32 < 0)
		{
			return 0;
		}
		if (c - 32 > MAX_INDEX)
		{
			if (GameConfiguration.IS_LOG_ON)
			{
				Debug.Log("Character index " + (int)c + " ScreenFontBaseClass.GetCharOffset");
			}
			return 0;
		}
		return charBounds[c - 32, OFFSET_INDEX] % LINE_BREAK_AT_PIXEL;
	}

	protected int GetCharOffsetWithoutLineBreak(char c)
	{
		if (c - 32 < 0)
		{
			return 0;
		}
		if (c - 32 > MAX_INDEX)
		{
			return 0;
		}
		return charBounds[c - 32, OFFSET_INDEX];
	}

	/// <summary>
	/// Characters below space or past MAX_INDEX get width 0 and take no room.
	/// </summary>
	protected int GetCharWidth(char c)
	{
		if (c - 32 < 0)
		{
			return 0;
		}
		if (c - 32 > MAX_INDEX)
		{
			return 0;
		}
		return charBounds[c - 32, LENGTH_INDEX];
	}

	public bool IsBusy()
	{
		return flagCharByCharDisplay;
	}

	public void SetActive(bool flag)
	{
		if (gameObject != null)
		{
			gameObject.SetActive(flag);
		}
	}

	public void SetInvisible(bool flag)
	{
		MeshRenderer component = GetComponent<MeshRenderer>();
		if (flag)
		{
			component.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			component.GetComponent<Renderer>().enabled = true;
		}
	}

	/// <summary>
	/// Exceptions are swallowed so that destroying the GameObject still runs.
	/// </summary>
	public void Destroy()
	{
		if (gameObject == null)
		{
			return;
		}
		try
		{
			UnityEngine.Object.Destroy(mesh);
		}
		catch
		{
		}
		try
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		catch
		{
		}
	}
}

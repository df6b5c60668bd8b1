using UnityEngine;

/// <summary>
/// Tile map built from blocks of up to blockSize x blockSize tiles, each a child with its own mesh
/// and collider. Grid coordinates start at 1, while mTiles is indexed [row, col] from 0.
/// </summary>
public class TileGrid: MonoBehaviour
{
	public Material tilesetMaterial;//material that has the tileset
	public int tilesetColsCount;//the number of cols in the tileset image
	public int tilesetRowsCount;//the number of rows in the tileset image
	public float tileSizeInPixel = 64; //if use tileSizeInPixle, the tileSize will be fixed
	public bool tileSizeInPixelFlag = true; //default, we will use pixle.
	public float tileSizeInPercentOfScreenWidth;//the size of a tile in percent of the screen width
	protected float tileDisplayWidth;
	protected float tileDisplayHeight;
	
	public float bleeding;
	
	protected int[,] mTiles;//the grid board with the image index for each tile

	protected bool[] mImageIndexWalkable;//an array that describes which tile images can be walked on
	
	private int mGridColsCount;//the grid cols length
	private int mGridRowsCount;//the grid rows length
	
	private CoordList mWalkableList;
	
	private int blockSize;
	
	protected static Vector3 BACK_VECTOR_3D = new Vector3(0,0,-1);
	private const int LOGICAL_COORDS_START_INDEX = 1;//to enable other indexes for situations when camera logic works passes so many coordinates to camera that there are negative ones
	
	public void Init(int[,] tiles, bool[] walkableTilesOfImage, int blockSize)
	{		
		mTiles = tiles;	
		this.blockSize = blockSize;
	
		if( this.tileSizeInPixelFlag == false ){
			tileDisplayWidth = tileSizeInPercentOfScreenWidth / 100 * XScreen.GetViewWidthWorldPoint(Camera.main);//calculate the world units for the grid square
		}else{
			tileDisplayWidth = tileSizeInPixel;
		}
		// Integer division. Tile height keeps the tileset cell's aspect, so 64x32 cells with a
		// width of 64 give a height of 32.
		float texWidth = tilesetMaterial.mainTexture.width/tilesetColsCount;
		float texHeight = tilesetMaterial.mainTexture.height/tilesetRowsCount;
		tileDisplayHeight = tileDisplayWidth * ( texHeight / texWidth ) ;//calculate the world units for the grid square
		
		mGridRowsCount = tiles.GetLength(0);
		mGridColsCount = tiles.GetLength(1);
		
		// Ceiling division: 10 rows with blockSize 4 give 3 block rows.
		int blockRowsCount = mGridRowsCount / blockSize + (mGridRowsCount % blockSize > 0 ? 1 : 0);
		int blockColssCount = mGridColsCount / blockSize + (mGridColsCount % blockSize > 0 ? 1 : 0);
		// Block indices start at 1. GetHitPosition parses the "col,row" name back.
		for (int blockCols = LOGICAL_COORDS_START_INDEX; blockCols <= blockColssCount; blockCols++) {
			for (int blockRows = LOGICAL_COORDS_START_INDEX; blockRows <= blockRowsCount; blockRows++) {
				GameObject block = CreateBlockObject(blockCols,blockRows,blockSize);
				block.transform.parent = transform;
				block.layer = this.gameObject.layer;
				float blockWorldX = this.transform.position.x + tileDisplayWidth * (blockCols-1) * blockSize;
				// A block mesh spans y from -row*h to (1-row)*h, so moving it down one extra tile
				// puts row 1's top at the grid's y.
				float blockWorldY = this.transform.position.y - tileDisplayHeight * (1 + (blockRows-1) * blockSize);
				block.transform.Translate(blockWorldX, blockWorldY, 0);
			}
		}
		
		// Must run after mTiles and the flags are set.
		this.mImageIndexWalkable = walkableTilesOfImage;
		DetermineWalkableGridTiles();//store all the tiles that are in the table and can be walked in a seperate list
	}
	
	protected GameObject CreateBlockObject(int blockColumn,int blockRow, int blockSize) {
		GameObject block = new GameObject(blockColumn + "," + blockRow);
		block.AddComponent<MeshFilter>();
		block.AddComponent<MeshRenderer>();
		MeshCollider meshCollider = block.AddComponent<MeshCollider>();
		Renderer rend = block.GetComponent<Renderer>();
		rend.sharedMaterial = tilesetMaterial;
	    rend.receiveShadows = false;
		MeshFilter filter = block.GetComponent<MeshFilter>();
	    Mesh mesh = new Mesh();
	    filter.mesh = mesh;
	
		int blockWidth = blockSize;
		// Handles a partial last block. With 10 columns and blockSize 4, block 3 gives 10/12 = 0,
		// so its width is 10%4 = 2.
		if(mGridColsCount/(blockColumn*blockSize) == 0) blockWidth = mGridColsCount%blockSize;
		int blockHeight = blockSize;
		if(mGridRowsCount/(blockRow * blockSize) == 0) blockHeight = mGridRowsCount%blockSize;
		
	    Vector3[] vertices = new Vector3[4*blockWidth*blockHeight];
	    int[] triangles = new int[6*blockWidth*blockHeight];
	    Vector3[] normals = new Vector3[4*blockWidth*blockHeight];
	    Vector2[] uv = new Vector2[4*blockWidth*blockHeight];
	
		int quadIndex = 0;
		for (int row = 0; row < blockHeight; row++) {
			for (int col = 0; col < blockWidth; col++) {
				vertices[quadIndex * 4] = new Vector3(tileDisplayWidth * col, -tileDisplayHeight * row, 0);//bottom left
				vertices[quadIndex * 4 + 1] = new Vector3(tileDisplayWidth * (col+1), -tileDisplayHeight * row, 0);//bottom right
				vertices[quadIndex * 4 + 2] = new Vector3(tileDisplayWidth * col, tileDisplayHeight * (1-row), 0);//top left
				vertices[quadIndex * 4 + 3] = new Vector3(tileDisplayWidth * (col+1), tileDisplayHeight * (1-row), 0);//top right
				triangles[quadIndex * 6] = quadIndex * 4;
				triangles[quadIndex * 6 + 1] = quadIndex * 4 + 2;
				triangles[quadIndex * 6 + 2] = quadIndex * 4 + 1;
				triangles[quadIndex * 6 + 3] = quadIndex * 4 + 2;
				triangles[quadIndex * 6 + 4] = quadIndex * 4 + 3;
				triangles[quadIndex * 6 + 5] = quadIndex * 4 + 1;
				normals[quadIndex * 4] = Vector3.back;
				normals[quadIndex * 4 + 1] = Vector3.back;
				normals[quadIndex * 4 + 2] = Vector3.back;
				normals[quadIndex * 4 + 3] = Vector3.back;
				
	            int gridCol = (blockColumn - 1) * blockSize + col;
	            int gridRow = (blockRow - 1) * blockSize + row;
				
				// Tile values are 1-based image numbers, counted row by row from the top left of
				// the tileset.
				int imageNumber = mTiles[gridRow, gridCol]-1;
				int xTileII = (imageNumber % tilesetColsCount) + 1;//find the x grid ref from the image index
				int yTileII = (imageNumber / tilesetColsCount) + 1;//find the y grid ref from the image index
				float xSizeII = 1.0f / tilesetColsCount;
				float ySizeII = 1.0f / tilesetRowsCount;
				// Uv y counts from the bottom, so in a 4-row tileset image row 1 uses uv row 4.
				yTileII = tilesetRowsCount - yTileII + 1;
				
				// Bleeding insets each uv edge so that pixels of neighbouring tileset cells are
				// not sampled.
				uv[quadIndex * 4] = new Vector2(((xTileII - 1) * xSizeII) + this.bleeding, ((yTileII - 1) * ySizeII) + this.bleeding);
				uv[quadIndex * 4 + 1] = new Vector2((xTileII * xSizeII) - this.bleeding, ((yTileII - 1) * ySizeII) + this.bleeding);
				uv[quadIndex * 4 + 2] = new Vector2(((xTileII - 1) * xSizeII) + this.bleeding, (yTileII * ySizeII) - this.bleeding);
				uv[quadIndex * 4 + 3] = new Vector2((xTileII * xSizeII) - this.bleeding, (yTileII * ySizeII) - this.bleeding);
				quadIndex++;
			}
		}
	
	    mesh.vertices = vertices;
	    mesh.triangles = triangles;
	    mesh.normals = normals;
	    mesh.uv = uv;
		// The collider shares the render mesh, so a hit's triangle index maps to a quad, two
		// triangles per tile.
		meshCollider.sharedMesh = mesh;
		
		return block;
	}
	
	public float GetWorldX(int gridX) 
	{
		// Grid x 1 is the grid's left edge.
		return this.transform.position.x + (gridX -1) * tileDisplayWidth;
	}
	
	public float GetWorldY(int gridY) 
	{
		// Grid y 1 maps one tile below the top, the bottom edge of row 1, where sprite quads
		// start.
		return this.transform.position.y + gridY * tileDisplayHeight * -1;
	}
	
	public int GetGridX(float worldX) 
	{		
		// Casting truncates toward zero, so points just left of the grid also map to 1.
		return (int)((worldX - this.transform.position.x) / tileDisplayWidth)+1;
	}
	
	public int GetGridY(float worldY) 
	{		
		return (int)((worldY - this.transform.position.y) / -tileDisplayHeight)+1;
	}
	
	public float GetHeightInWorldSpace() 
	{
		return tileDisplayHeight * mGridRowsCount;
	}
	
	public float GetWidthInWorldSpace() 
	{
		return tileDisplayWidth * mGridColsCount;
	}
	
	public float GetTileHeightInWorldSpace() 
	{
		return tileDisplayHeight;
	}
	
	public float GetTileWidthInWorldSpace() 
	{
		return tileDisplayWidth;
	}
	
	/// <summary>
	/// Takes the block from the collider name and the tile from the triangle index. With blockSize
	/// 4, block 2,1 and triangle 11 give quad 5, so (5+1, 1+1) = (6,2). Any failure returns the
	/// Coord as constructed.
	/// </summary>
	public Coord GetHitPosition(RaycastHit hit)
	{
		Coord retVal = new Coord();
		try {
		string[] xyStr = hit.transform.gameObject.name.Split(',');
		int blockX = System.Convert.ToInt32(xyStr[0]);
		int blockY = System.Convert.ToInt32(xyStr[1]);
		retVal.Set(LOGICAL_COORDS_START_INDEX + (blockX-1) * blockSize, LOGICAL_COORDS_START_INDEX + (blockY-1) * blockSize);
		int blockWidth = blockSize;
		// The last block in a row may be narrower than blockSize.
		if(blockX*blockWidth>GetColsCount()){
			blockWidth = GetColsCount()%blockSize;
		}
		retVal.AddX(hit.triangleIndex/2%blockWidth);
		retVal.AddY(hit.triangleIndex/2/blockWidth);
		}catch(System.Exception e){
			
		}
		return retVal;
	}
	
	private void DetermineWalkableGridTiles()
	{
		mWalkableList = new CoordList(); //reset the grid list
		Coord walkable;
		
		for(int row = 0; row < mGridRowsCount; row++)
		{
			for(int col = 0; col < mGridColsCount; col++)
			{
				try {
					if(IsTileWalkable(col, row))
					{
						// Stored 1-based to match grid coordinates.
						walkable = new Coord(col+1, row+1);
						mWalkableList.Add(walkable);					
					}
				}catch(System.Exception e){
					
				}
			}
		}
	}
	
	public CoordList GetWalkableCoords()
	{
		return mWalkableList;
	}
	
	public int GetRowsCount()
	{
		return mGridRowsCount;
	}
	
	public int GetColsCount()
	{
		return mGridColsCount;
	}
	
	public bool IsWalkable(int gridX, int gridY)
	{
		// Coordinates are 1-based. Zero, negatives and anything past the grid are not walkable.
		if(gridX > mGridColsCount || gridY > mGridRowsCount)
		{
			return false;
		}
		
		if(gridX - LOGICAL_COORDS_START_INDEX < 0 || gridY - LOGICAL_COORDS_START_INDEX< 0)
		{
			return false;
		}
		
		//we pass the value -1 for the x and y because our array starts at 0 but we are counting on 1 for all our areas
		return IsTileWalkable(gridX - LOGICAL_COORDS_START_INDEX, gridY - LOGICAL_COORDS_START_INDEX);
	}
	
	public bool IsTileWalkable(int x, int y)
	{
		int imageNumber;
		bool retVal = false;
		try {
			// Out-of-range indices or image numbers end in the catch and count as not walkable.
			imageNumber = mTiles[y,x]-1;
			retVal = mImageIndexWalkable[imageNumber];
		}catch(System.Exception e){
			
		}
		return retVal;
	}

	public void Destroy()
	{
		int childCount = this.gameObject.transform.childCount;
		try {
			// Children go from last to first. Their meshes were created in code and are not freed
			// along with the GameObject.
			for (int c = childCount - 1; c >= 0; c--) {
				Object.Destroy(transform.GetChild(c).gameObject.GetComponent<MeshFilter>().mesh);
				Object.Destroy(transform.GetChild(c).gameObject);
			}
		}catch(System.Exception e){
		}
		try {
			Object.Destroy(this.gameObject);
		}catch(System.Exception e){
		}
	}
}

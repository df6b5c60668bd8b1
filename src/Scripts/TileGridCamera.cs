using UnityEngine;

/// <summary>
/// Pans over a TileGrid within boundaries that Reset derives, and zooms along world Z. With the
/// default limits the camera stays between z -1500 and -300, so moving toward zero brings it
/// closer.
/// </summary>
public class TileGridCamera: MonoBehaviour
{
	float mouseX;
	float mouseY;
	
	private const float DEFAULT_ZOOM_STEP_Z = 100;
	public float zoomStepZ = DEFAULT_ZOOM_STEP_Z;
	
	private const float DEFAULT_ZOOM_MIN_Z = -1500;
	public float zoomMinZ = DEFAULT_ZOOM_MIN_Z;

	private const float DEFAULT_ZOOM_MAX_Z = -300;
	public float zoomMaxZ = DEFAULT_ZOOM_MAX_Z;
	
	private float boundaryMinY;
	private float boundaryMaxY;
	private float boundaryMinX;
	private float boundaryMaxX;
	private float startDragX;
	private float startDragY;
	private float bottomDragBoundary;
	
	Vector3 dragOrigin = new Vector3(); //store location of last drag
	Vector3 currentPos = new Vector3(); //store current drag location
	Vector3 newPos = new Vector3(); //store new camera location

	Vector3 tilePos = new Vector3(); //store target camera location	
	TileGrid tileGrid;
	
	bool flagIsDrag = false;
	public bool flagCanRotate = false;
	
	Transform mLockedTransform = null;
	
	Transform myTransform;
    
	public void Init(TileGrid theTileGrid)
	{
		this.myTransform = transform;
		this.tileGrid = theTileGrid; //store a local instance of the tile grid
		// Reset must run first, because the start position is read from the boundaries it
		// computes: the top-left edge of the grid.
		this.Reset();
		this.myTransform.position = new Vector3(boundaryMinX, boundaryMaxY, this.myTransform.position.z);
	}
	
	/// <summary>
	/// Reset reads tileGrid, so Init must have run first. The visible world size depends on the
	/// camera's distance, so every zoom has to call Reset again.
	/// </summary>
	public void Reset()
	{
		flagIsDrag = false;
		
		//find how many screen units we can see of the world at this distance		
		float cameraViewWidthWorldPointWidth = XScreen.GetViewWidthWorldPoint(Camera.main);
		float cameraViewWidthWorldPointHeight = XScreen.GetViewHeightWorldPoint(Camera.main);
		//ok, start calculating the camera's boundarise for the X axis
		//the camera can not go any further left than the starting tile grid, X position///
		boundaryMinX = tileGrid.transform.position.x + cameraViewWidthWorldPointWidth/2;
		//if the view is wider than the tile grid, centre the grid in the view
		if( XScreen.GetViewWidthWorldPoint(Camera.main) > this.tileGrid.GetWidthInWorldSpace() ){
			// For example, a view 20 wide over a grid 12 wide gives minX = gridX + 10 - 4 = gridX
			// + 6, which is the grid's centre.
			boundaryMinX -= ( XScreen.GetViewWidthWorldPoint(Camera.main) - this.tileGrid.GetWidthInWorldSpace() )/2 ;
		}

		if (this.flagCanRotate){
			// The tilt is read as 360 - eulerAngles.x, so eulerAngles.x 350 gives tan(10°).
			// Because z is negative, this offset lowers the top bound.
			this.boundaryMaxY = tileGrid.transform.position.y - cameraViewWidthWorldPointHeight/2 + Mathf.Tan((360 - transform.rotation.eulerAngles.x) * Mathf.Deg2Rad) * this.transform.position.z;
		}else{
			this.boundaryMaxY = tileGrid.transform.position.y - cameraViewWidthWorldPointHeight/2;
		}
		if( XScreen.GetViewHeightWorldPoint(Camera.main) > this.tileGrid.GetHeightInWorldSpace() ){
			this.boundaryMaxY += ( XScreen.GetViewHeightWorldPoint(Camera.main) - this.tileGrid.GetHeightInWorldSpace() ) /2;
		}
		
		//the camera can not go any further right than the end of the tile grid minus the screen width
		this.boundaryMaxX = this.boundaryMinX + this.tileGrid.GetWidthInWorldSpace() - XScreen.GetViewWidthWorldPoint(Camera.main);
		// If the grid is narrower than the view, maxX falls below minX. Collapsing the range to
		// one value stops horizontal panning.
		if(this.boundaryMaxX < this.boundaryMinX){
			this.boundaryMaxX = this.boundaryMinX;
		}
		//the camera can not go any further down than the end of the tile grid minus the screen height
		this.boundaryMinY = this.boundaryMaxY - this.tileGrid.GetHeightInWorldSpace() + XScreen.GetViewHeightWorldPoint(Camera.main);
		if( this.boundaryMinY > this.boundaryMaxY){
			this.boundaryMinY = this.boundaryMaxY;
		}
		//calculate how many pixels are in the bottom bar of the GUI so we do not drag
		this.bottomDragBoundary = Screen.height * Camera.main.rect.y;
	}
		
	void Start() 
	{
		this.Reset();
	}
	
	void Update() 
	{
		// While locked, every frame re-centres on the tile the transform marks. Half a tile is
		// added because its position is treated as the tile's corner.
		if(this.mLockedTransform != null){
			tilePos.Set(mLockedTransform.position.x + tileGrid.GetTileWidthInWorldSpace() /2
					, mLockedTransform.position.y + tileGrid.GetTileHeightInWorldSpace() /2
					, mLockedTransform.position.z );
			Vector3 tmpBackTranslate = tilePos;
			if (this.flagCanRotate){
				Quaternion rotation = this.GetComponent <Camera>().transform.rotation;
				// A tilted camera is moved back along its view direction by its own distance so
				// that it looks at the tile. The z value is kept.
				tmpBackTranslate = tilePos - rotation * Vector3.back * this.myTransform.position.z;
				tmpBackTranslate.Set(tmpBackTranslate.x, tmpBackTranslate.y, this.myTransform.position.z);
			}
			tmpBackTranslate.Set(Mathf.Clamp(tmpBackTranslate.x, boundaryMinX, boundaryMaxX)
								, Mathf.Clamp(tmpBackTranslate.y, boundaryMinY, boundaryMaxY)
								, this.myTransform.position.z);
			this.myTransform.position = tmpBackTranslate;			
		}
	}
	
	/// <summary>
	/// This re-anchors the drag at the pinch point. Without it, the next drag frame would measure
	/// from the old origin and the camera would jump.
	/// </summary>
	public void FixDragOriginAfterPinch(float dragX,float dragY){
		if(Camera.main.orthographic){
			this.startDragX = dragX;
			this.startDragY = dragY;
		}else{
			// Perspective mode stores negated screen coordinates, as ProcessUserInput does, so
			// that the threshold comparisons use the same sign.
			this.startDragX = - dragX;
			this.startDragY = - dragY;
		}
		this.dragOrigin = new Vector3(this.startDragX, this.startDragY, this.myTransform.position.z);
		this.dragOrigin = this.GetComponent<Camera>().ScreenToWorldPoint( dragOrigin );
	}
	
	public void ProcessUserInput() 
	{
		
		// This is not called from this class's Update; the owner must call it every frame.
		if(Input.GetMouseButtonDown (0)){
			if(Camera.main.orthographic){
				this.startDragX = Input.mousePosition.x;
				this.startDragY = Input.mousePosition.y;
			}else{
				this.startDragX = - Input.mousePosition.x;
				this.startDragY = - Input.mousePosition.y;
			}
			dragOrigin = new Vector3(this.startDragX, this.startDragY, this.myTransform.position.z);
			dragOrigin = this.GetComponent<Camera>().ScreenToWorldPoint( dragOrigin );
		}
		if(Input.GetMouseButton (0)){
			if(Camera.main.orthographic){
				mouseX = Input.mousePosition.x;
				mouseY = Input.mousePosition.y;
				//check if the drag is happening on the bottom GUI, and if so do not even poll the code
				if(mouseY < this.bottomDragBoundary)
				{
					// Touching the bottom bar only re-anchors the origin. Sliding back onto the
					// map therefore starts from here rather than jumping.
					dragOrigin = new Vector3(mouseX, mouseY, this.myTransform.position.z);
					dragOrigin = this.GetComponent<Camera>().ScreenToWorldPoint( dragOrigin );
					return;
				}	
			}else{
				mouseX = - Input.mousePosition.x;
				mouseY = - Input.mousePosition.y;
				//check if the drag is happening on the bottom GUI, and if so do not even poll the code
				if(- mouseY < this.bottomDragBoundary)
				{
					dragOrigin = new Vector3(mouseX, mouseY, this.myTransform.position.z);
					dragOrigin = this.GetComponent<Camera>().ScreenToWorldPoint( dragOrigin);
					return;
				}
			}
			//to make sure the drag has happened and we wont snap the grid if the player just clicks on it
			if (flagIsDrag == false && Mathf.Abs(startDragX - mouseX) < MouseController.DEFAULT_DRAG_THRESHOLD_PIXEL
					   && Mathf.Abs(startDragY - mouseY) < MouseController.DEFAULT_DRAG_THRESHOLD_PIXEL
					   ){
			}else{
				flagIsDrag = true;
				currentPos = new Vector3(mouseX, mouseY, this.myTransform.position.z);
				currentPos = this.GetComponent<Camera>().ScreenToWorldPoint( currentPos );
				// The camera moves opposite to the pointer, which keeps the same world point under
				// it.
				float cameraMoveX = dragOrigin.x - currentPos.x;
				float cameraMoveY = dragOrigin.y - currentPos.y;
				float newX = Mathf.Clamp(cameraMoveX + this.myTransform.position.x,boundaryMinX,boundaryMaxX);
				float newY = Mathf.Clamp(cameraMoveY + this.myTransform.position.y,boundaryMinY,boundaryMaxY);
				newPos = new Vector3(newX,newY, this.myTransform.position.z);
				this.myTransform.position = newPos; //bring the dragged pos back to local space
				//reinitialise drag origin after changes above
				dragOrigin = new Vector3(mouseX, mouseY, this.myTransform.position.z);
				dragOrigin = this.GetComponent<Camera>().ScreenToWorldPoint( dragOrigin );
			}
		}else{
			flagIsDrag = false;
		}
	}
	
	public void Magnify()
	{
		// A step that would pass the limit is ignored rather than shortened. For example, z -350
		// with step 100 would reach -250, above -300, so nothing happens.
		if(this.myTransform.position.z + zoomStepZ > zoomMaxZ){
			return;
		}
		this.myTransform.Translate(0, 0, zoomStepZ, Space.World);
		// The zoom changes the visible area, so the boundaries are rebuilt and the position is
		// clamped to them.
		this.Reset();
		this.SnapToGrid();
	}
		
	public void Minify()
	{
		if(this.myTransform.position.z - zoomStepZ < zoomMinZ){
			return;
		}
		this.myTransform.Translate(0, 0, -zoomStepZ, Space.World);
		this.Reset();
		this.SnapToGrid();
	}	
		
	public void Magnify(float zoomSpeedZ)
	{
		if(this.myTransform.position.z >= zoomMaxZ){
			return;
		}
		// This shortens the last step instead of refusing it. For example, at -350 a speed of 100
		// becomes 50, which ends exactly at -300.
		if(this.myTransform.position.z + zoomSpeedZ > zoomMaxZ){
			zoomSpeedZ = zoomMaxZ - this.myTransform.position.z;
		}
		this.myTransform.Translate(0, 0, zoomSpeedZ, Space.World);
		this.Reset();
		this.SnapToGrid();
	}
		
	public void Minify(float zoomSpeedZ)
	{
		if(this.myTransform.position.z <= zoomMinZ){
			return;
		}
		if(this.myTransform.position.z - zoomSpeedZ < zoomMinZ){
			zoomSpeedZ = this.myTransform.position.z - zoomMinZ;
		}
		this.myTransform.Translate(0, 0, -zoomSpeedZ, Space.World);
		this.Reset();
		this.SnapToGrid();
	}	
	
	public void SnapToGrid()
	{
		tilePos.Set(Mathf.Clamp(myTransform.position.x, boundaryMinX, boundaryMaxX)
					, Mathf.Clamp(myTransform.position.y, boundaryMinY, boundaryMaxY)
					, myTransform.position.z);
		this.myTransform.position = tilePos;
	}
		
	public void SetGridPositionCentred(int gridX, int gridY) 
	{
		
		// Adding half a tile aims at the tile's centre rather than its corner.
		float newX = this.tileGrid.GetWorldX(gridX) + this.tileGrid.GetTileWidthInWorldSpace()/2;
		float newY = this.tileGrid.GetWorldY(gridY) + this.tileGrid.GetTileHeightInWorldSpace()/2;
		float curZ = this.myTransform.position.z;
		
		tilePos.Set(newX,newY,curZ);
		Vector3 tmpBackTranslate = tilePos;
		
		if (this.flagCanRotate){
			Quaternion rotation = this.GetComponent<Camera>().transform.rotation;
			tmpBackTranslate = tilePos - rotation * Vector3.back * this.myTransform.position.z;
			tmpBackTranslate.Set(tmpBackTranslate.x,tmpBackTranslate.y, this.myTransform.position.z);
		}
		tmpBackTranslate.Set(Mathf.Clamp(tmpBackTranslate.x,boundaryMinX,boundaryMaxX)
						, Mathf.Clamp(tmpBackTranslate.y,boundaryMinY,boundaryMaxY)
						, this.myTransform.position.z);
		this.myTransform.position = tmpBackTranslate;
		
	}
	
	public bool IsDragActive()
	{
		return flagIsDrag;
	}
	
	/// <summary>
	/// Update follows this transform every frame until Unlock.
	/// </summary>
	public void Lock(Transform theTransform)
	{
		mLockedTransform = theTransform;
	}
	
	public void Unlock()
	{
		mLockedTransform = null;
	}
	
}

/*
 * Scrolls a list by moving this camera along y, from 0 down to -lowerYBoundary. The mouse wheel,
 * dragging the list and dragging the slider all change that position. The top visible index is
 * derived from the camera's y and passed to callbackTopIndexChanged whenever it changes. A press
 * released without a drag counts as a click; if it falls on a row, callbackIndexClicked receives
 * that row's index. Init must run before the first Update, and Reset rebuilds all state when the
 * item count changes.
 */
using System;
using UnityEngine;

/**
 * Implements a Camera that displays a scrollable list.
 */
public class ScrollListCamera : MonoBehaviour
{
	public ScreenSprite scrollBar;
	public ScreenSprite scrollSlider;
	public ScreenSprite selectionCursor;
	
	// items
	private const float LIST_DELIMITER_LEFT_X = 0.11f;
	
	// slider
	private const float SLIDER_X = 0.9f;
	private const float SLIDER_Z = -2.5f;
	/// <summary>
	/// The slider travels between these y values in screen-fraction units, the same scale as
	/// SLIDER_X.
	/// </summary>
	private const float SLIDER_FROM = 0.12f;
	private const float SLIDER_TO = 0.709f;
	
	private SystemRegistry mReg;
	
	// drag
	private float startDragY;
	/// <summary>
	/// Pixels the pointer must move before a press on the list becomes a drag instead of a click.
	/// </summary>
	public float dragThresholdPixel = MouseController.DEFAULT_DRAG_THRESHOLD_PIXEL;
	private Vector3 dragOrigin = new Vector3();
	private Vector3 currentPos = new Vector3();
	private Vector3 newPos = new Vector3();
	private float mouseY;
	private float mouseXScrollbar;
	private float mouseXLeftDelimiter;
	private bool flagIsDrag;
	private bool flagIsSliderDrag;
	private bool mouseClickStarted = false;
	private bool isScrollingAvailable = false;
	private int noOfListItems;
	private float entryHeightInWorldSpace;
	/// <summary>
	/// Total list height minus view height, which is the furthest the camera can move down. With 20
	/// items of 1 world unit each and a view 10 high, it is 10.
	/// </summary>
	private float lowerYBoundary;
	
	// entries
	private float entryHeight;		// in XScreen size units
	private int topIndex;
	private GUICallbackDelegate callbackTopIndexChanged;
	private GUICallbackDelegate callbackIndexClicked;
	private float cameraZ;
	private Transform myTransform;
	
	
	public ScrollListCamera()
	{
	}
	
	/// <summary>
	/// Stores the callbacks and then delegates all geometry and state setup to Reset.
	/// </summary>
	public void Init(SystemRegistry reg, int _noOfListItems, float _entryHeight, GUICallbackDelegate _callbackTopIndexChanged, GUICallbackDelegate _callbackIndexClicked)
	{
		myTransform = transform;
		mReg = reg;
		noOfListItems = _noOfListItems;
		entryHeight = _entryHeight;
		callbackTopIndexChanged = _callbackTopIndexChanged;
		callbackIndexClicked = _callbackIndexClicked;
		Reset(noOfListItems);
	}
	
	public void Reset(int _noOfListItems)
	{
		noOfListItems = _noOfListItems;
		
		// scrolling available?
		isScrollingAvailable = true;
		// The list fits when all entries fit in one view height; 8 items of height 0.1 total 0.8,
		// so scrolling is turned off.
		if(noOfListItems * entryHeight <= 1f)
		{
			scrollBar.SetActive(false);
			scrollSlider.SetActive(false);
			isScrollingAvailable = false;
		}
		else
		{
			scrollBar.SetActive(true);
			scrollSlider.SetActive(true);
			isScrollingAvailable = true;
		}
		
		cameraZ = GetComponent<Camera>().transform.position.z;
		float viewHeightWorldPoint = XScreen.GetViewHeightWorldPoint(GetComponent<Camera>());
		
		// entryHeight is a fraction of the view height, so it is scaled into world units here for
		// the position-to-index maths.
		entryHeightInWorldSpace = viewHeightWorldPoint * entryHeight;
		lowerYBoundary = noOfListItems * entryHeightInWorldSpace - viewHeightWorldPoint;
		
		selectionCursor.Init(mReg, GetComponent<Camera>());
		
		flagIsDrag = false;
		topIndex = 0;
		
		dragOrigin.Set(0f, 0f, transform.position.z);
		currentPos.Set(0f, 0f, transform.position.z);
		transform.position = currentPos;
		
		// possition scroll-bar
		scrollBar.Init(mReg, mReg.game.orthoCamera);
		scrollBar.SetPosition(SLIDER_X, SLIDER_FROM, -2f);
		
		// position slider
		scrollSlider.Init(mReg, mReg.game.orthoCamera);
		scrollSlider.SetPosition(SLIDER_X, SLIDER_FROM, SLIDER_Z);
		
		selectionCursor.SetPosition(0f, -1f, -1f);
		
		mouseClickStarted = false;
		
		// Update does nothing while this shared flag is false.
		mReg.game.isScrollListInputActive = true;
		// These are pixel x limits; a click counts only when its x lies between them.
		mouseXScrollbar = SLIDER_X * UnityEngine.Screen.width;
		mouseXLeftDelimiter = LIST_DELIMITER_LEFT_X * UnityEngine.Screen.width;
		
		flagIsSliderDrag = false;
	}
	
	// Update is called once per frame
	void Update()
	{
		// Dropping the pending press here stops a click from firing after input is re-enabled.
		if(!mReg.game.isScrollListInputActive)
		{
			mouseClickStarted = false;
			return;
		}
			
		// mouse scroll wheel
		int yChangeMouseWheel = 0;
		// Each wheel notch shifts the pseudo-drag position by 20 pixels, and DragSlider applies it
		// as a slider move. At screen height 800, that is 0.025 of slider travel per notch.
		if(Input.GetAxis ("Mouse ScrollWheel") > 0)
		yChangeMouseWheel = -20;
		if(Input.GetAxis ("Mouse ScrollWheel") < 0)
		yChangeMouseWheel = 20;
		
				
		// scroll bar -- only y-movement is of interest
		if(isScrollingAvailable && yChangeMouseWheel != 0)
		{
			startDragY = mouseY;
			mouseY += yChangeMouseWheel;
			DragSlider();
		}
		
		// process mouse click
	    if(Input.GetMouseButtonDown(0))
    	{
			mouseClickStarted = true;
        	// Screen y is negated, so moving the pointer down increases mouseY.
        	startDragY = -Input.mousePosition.y;
			dragOrigin.Set(0f, startDragY, cameraZ);
        	dragOrigin = GetComponent<Camera>().ScreenToWorldPoint(dragOrigin);
			
			// Whether the press starts on the slider decides, for the whole press, whether the
			// slider or the list is dragged.
			if(scrollSlider.HitTestRightAll(Input.mousePosition, 0.3f, 0.3f))
			{
				flagIsSliderDrag = true;
			}
			else
			{
				flagIsSliderDrag = false;
			}
    	}
		
		if(mouseClickStarted && Input.GetMouseButton(0))
		{
			// A slider drag starts at once, but a list drag waits for the threshold; until then
			// the frame returns without moving anything.
			mouseY = -Input.mousePosition.y;
			
			// tolerance for "dragging"
			if(!flagIsDrag && ! flagIsSliderDrag && Mathf.Abs(startDragY - mouseY) < dragThresholdPixel)
				return;
			
			// Once set, the flag stays on until release, so the press can no longer become a click
			// even when scrolling is unavailable.
			flagIsDrag = true;
			
			if(!isScrollingAvailable)
				return;
			
			currentPos.Set(0f, mouseY, cameraZ);
			currentPos = GetComponent<Camera>().ScreenToWorldPoint(currentPos);
			
			if(flagIsSliderDrag)
			{
				// The slider moves by the pixel delta as a fraction of screen height, clamped to
				// its track. startDragY is then advanced so each frame applies only the new delta.
				float scrollBarYPos = Mathf.Clamp(scrollSlider.GetY() + (mouseY-startDragY) / UnityEngine.Screen.height, SLIDER_FROM, SLIDER_TO );

				scrollSlider.SetPosition(SLIDER_X, scrollBarYPos, SLIDER_Z);
				startDragY = mouseY;
				float sliderPercentage = (scrollBarYPos - SLIDER_FROM) / (SLIDER_TO - SLIDER_FROM);
				// The slider fraction maps linearly to camera y; with lowerYBoundary 10, a slider
				// halfway along its track puts the camera at -5.
				float newPosY = Mathf.Clamp( (-lowerYBoundary) * sliderPercentage, (-lowerYBoundary), 0);
				newPos.Set(0f, newPosY, cameraZ);
				myTransform.position = newPos;

				// send changed topIndex
				int newTopIndex = -(int) (newPosY/entryHeightInWorldSpace);
				if(newTopIndex != topIndex)
				{
					topIndex = newTopIndex;
					callbackTopIndexChanged(topIndex);
				}
				return;
			}
			
			// The camera moves by the world-space distance the pointer travelled since the last
			// frame, clamped to the scroll range. dragOrigin is then reset so the movement stays
			// incremental.
			float yChange = dragOrigin.y - currentPos.y;
			float myYPos = Mathf.Clamp(myTransform.position.y - yChange, -lowerYBoundary, 0);
			
			newPos.Set(0f, myYPos, cameraZ);
			myTransform.position = newPos;
			dragOrigin.Set(0f, mouseY, cameraZ);
			dragOrigin = GetComponent<Camera>().ScreenToWorldPoint(dragOrigin);
			
			// send changed topIndex
			int draggedTopIndex = -(int) (myYPos/entryHeightInWorldSpace);
			if(draggedTopIndex != topIndex)
			{
				topIndex = draggedTopIndex;
				callbackTopIndexChanged(topIndex);
			}

			// The slider follows the camera; a camera y of -lowerYBoundary / 2 places it midway
			// between SLIDER_FROM and SLIDER_TO.
			float percentageMovement = -myYPos/lowerYBoundary ;
			scrollSlider.SetPosition(SLIDER_X, (SLIDER_FROM) * (1f - percentageMovement) + (SLIDER_TO) * (percentageMovement), SLIDER_Z);
			return;
		}
		
		// This runs on the release frame, because every frame with the button held returns
		// earlier.
		if(!flagIsDrag && mouseClickStarted)
		{
			// click on entry
			Vector3 screenPoint = Input.mousePosition;
			currentPos.Set(0f, screenPoint.y, cameraZ);
			currentPos = GetComponent<Camera>().ScreenToWorldPoint(currentPos);
			// The pointer's world y is offset by half the screen height in pixels, divided by the
			// world entry height, negated and truncated.
			int clickedIndex = (int)(-( (currentPos.y-UnityEngine.Screen.height/2)/entryHeightInWorldSpace ));
			if(
			clickedIndex < noOfListItems &&
			screenPoint.x < mouseXScrollbar &&
			screenPoint.x > mouseXLeftDelimiter
			)
			{
				
				// is it inside the camera
				if(GetComponent<Camera>().pixelRect.Contains(screenPoint))
				{
					// The cursor is placed in screen-fraction units, matching the entryHeight
					// scale.
					selectionCursor.SetPosition(selectionCursor.GetX(), clickedIndex * entryHeight, selectionCursor.transform.position.z);
					callbackIndexClicked(clickedIndex);
				}
			}
		}
		
		// Clearing both flags on release starts the next press fresh.
		if(mouseClickStarted)
		{
			mouseClickStarted = false;
			flagIsDrag = false;
		}
	}
	
	/// <summary>
	/// Applies the same slider-to-camera mapping as a slider drag, for wheel input.
	/// </summary>
	private void DragSlider()
	{
		float scrollBarYPos = Mathf.Clamp(scrollSlider.GetY() + (mouseY-startDragY) / UnityEngine.Screen.height, SLIDER_FROM, SLIDER_TO );

		scrollSlider.SetPosition(SLIDER_X, scrollBarYPos, SLIDER_Z);
		startDragY = mouseY;
		float sliderPercentage = (scrollBarYPos - SLIDER_FROM) / (SLIDER_TO - SLIDER_FROM);
		float newPosY = Mathf.Clamp( (-lowerYBoundary) * sliderPercentage, (-lowerYBoundary), 0);
		newPos.Set(0f, newPosY, cameraZ);
		myTransform.position = newPos;

		// send changed topIndex
		int newTopIndex = -(int) (newPosY/entryHeightInWorldSpace);
		if(newTopIndex != topIndex)
		{
			topIndex = newTopIndex;
			callbackTopIndexChanged(topIndex);
		}
	}
	
	/// <summary>
	/// Toggles the camera object and all three sprites together. Reset can later re-enable the
	/// scroll bar and slider on its own.
	/// </summary>
	public void SetActive(bool flag)
	{
		gameObject.SetActive(flag);
		scrollBar.SetActive(flag);
		scrollSlider.SetActive(flag);
		selectionCursor.SetActive(flag);
	}
}

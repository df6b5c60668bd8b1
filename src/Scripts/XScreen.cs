/*
 * Static helpers that turn a camera's screen or viewport edges into world coordinates, mainly to
 * measure how much of the world is visible. Results depend on the camera's current z.
 */
using UnityEngine;

public class XScreen : MonoBehaviour 
{
	/// <summary>
	/// Depth is forced to the camera's distance from z = 0, so a camera at z = -500 maps onto the z
	/// = 0 plane.
	/// </summary>
	public static Vector3 ScreenToWorldPoint(Vector3 screenPos, Camera usedCamera)
	{
		screenPos.z = Mathf.Abs(usedCamera.transform.position.z);
		Vector3 retVal = usedCamera.ScreenToWorldPoint(screenPos);
		return retVal;
	}
	
	public static Vector3 GetTopLeftCornerWorldPoint(Camera usedCamera)
	{
		Vector3 retVal = usedCamera.ViewportToWorldPoint(new Vector3(0f, 1f, usedCamera.transform.position.z));
		if(usedCamera.orthographic){
			// For orthographic cameras the x and y signs are flipped.
			retVal.Set(-retVal.x, -retVal.y, retVal.z);
		}
		return retVal;
	}
	
	public static Vector3 GetBottomRightCornerWorldPoint(Camera usedCamera)
	{
		Vector3 retVal = usedCamera.ViewportToWorldPoint(new Vector3(1f, 0f, usedCamera.transform.position.z));
		if(usedCamera.orthographic){
			retVal.Set(-retVal.x, -retVal.y, retVal.z);
		}
		return retVal;
	}
	
	/// <summary>
	/// Width is taken along the bottom viewport edge at the depth given by the camera's z; Abs
	/// makes the order of the two ends irrelevant.
	/// </summary>
	public static float GetViewWidthWorldPoint(Camera usedCamera)
	{
		float begin = usedCamera.ViewportToWorldPoint(new Vector3(0f, 0, usedCamera.transform.position.z)).x;
		float end = usedCamera.ViewportToWorldPoint(new Vector3(1f, 0f, usedCamera.transform.position.z)).x;
		return Mathf.Abs( begin - end );
	}
	
	public static float GetViewHeightWorldPoint(Camera usedCamera)
	{
		float begin = usedCamera.ViewportToWorldPoint(new Vector3(0, 0, usedCamera.transform.position.z)).y;
		float end = usedCamera.ViewportToWorldPoint(new Vector3(0f, 1f, usedCamera.transform.position.z)).y;
		return Mathf.Abs(begin - end);
	}
}

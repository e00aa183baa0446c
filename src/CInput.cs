/*
 * Maps touch input on Android and iOS, and the left mouse button elsewhere, onto one set of static
 * queries, so callers do not branch on platform. Touch queries look only at the first touch,
 * except the zoom queries, which use the first two. Each property is evaluated again on every read
 * and reflects Unity's input state for the current frame.
 */
using UnityEngine;


/**
 * Sole player input entry point.
 **/
public class CInput
{
    /// <summary>
    /// Off mobile this is always true, so position and delta are read from the mouse even when no
    /// button is pressed.
    /// </summary>
    static public bool InputDetected 
	{
		get {
			if (UnityUtils.IsAndroidOrIPhonePlatform())
				return Input.touchCount > 0;
			else
				return true;
		}
	}
	
	static public bool InputBegan 
	{
		get {
			// Checking touchCount first avoids calling GetTouch(0) when no finger is down.
			if (UnityUtils.IsAndroidOrIPhonePlatform())
				return (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);
			else
				return Input.GetMouseButtonDown(0);
		}
	}
	
	static public bool InputHolding 
	{
		get {
			// On touch, a finger that is moving does not count as holding. InputIsDown is the
			// query that covers Began, Moved and Stationary.
			if (UnityUtils.IsAndroidOrIPhonePlatform())
				return (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Stationary);
			else
				return Input.GetMouseButton(0);
		}
	}
	
	static public bool InputEnded 
	{
		get {
			if (UnityUtils.IsAndroidOrIPhonePlatform())
				return (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended);
			else
				return Input.GetMouseButtonUp(0);
		}
	}
	
	static public bool InputIsDown
	{
		get {
			if (UnityUtils.IsAndroidOrIPhonePlatform())
				return (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Began || 
			                                 Input.GetTouch(0).phase == TouchPhase.Moved || 
			                                 Input.GetTouch(0).phase == TouchPhase.Stationary));
			else
				return Input.GetMouseButton(0);
		}
	}
	
	// Gets the input position considering the current input type
	static public Vector3 InputPosition 
	{
		get {
			if (!InputDetected) {
				// This only logs an error. Execution continues, and the platform-specific read
				// below still runs.
				Debug.LogError("Can't get position of input when there is no input happening");
			}
			if (UnityUtils.IsAndroidOrIPhonePlatform())
				return Input.GetTouch(0).position;
			else
				return Input.mousePosition;
		}
	}
	
	static public Vector2 InputDelta 
	{
		get {
			Vector2 delta = Vector2.zero;
			if (InputDetected) {
				if (UnityUtils.IsAndroidOrIPhonePlatform())
					delta = Input.GetTouch(0).deltaPosition;
				else {
					// Mouse axes give movement for this frame scaled by the input settings, not
					// pixel offsets like touch deltaPosition.
					delta.x = Input.GetAxis("Mouse X");
					delta.y = Input.GetAxis("Mouse Y");
				}
			}
			return delta;
		}
	}
	
		
	static public bool ZoomInputDetected
	{
	    get {
            // Two or more fingers count as a pinch. On desktop, any non-zero scroll wheel value
            // counts as zoom input.
            if (UnityUtils.IsAndroidOrIPhonePlatform())
                return Input.touchCount >= 2;
            else {
                float scroll = Input.GetAxis("Mouse ScrollWheel");
                return scroll != 0;
            }
	    }
	}
	
	/// <summary>
	/// Divides the change in distance between the two fingers, so larger values give slower pinch
	/// zoom.
	/// </summary>
	static public int zoomDampener = 70;
	static public int ZoomDampener
	{
		get { return zoomDampener; }
		set { zoomDampener = value; }
	}
	
	static public float ZoomAmount
	{
		get {
		    if (UnityUtils.IsAndroidOrIPhonePlatform()) {
    			if (ZoomInputDetected) {
    				Touch touchZero = Input.GetTouch(0);
    				Touch touchOne = Input.GetTouch(1);
    							
    				// Subtracting this frame's delta recovers where each finger was on the
    				// previous frame.
    				Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
    				Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
    							
    				float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
    				float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
    
    				// The result is positive when the fingers spread apart. For example, distances
    				// of 200 then 270 with a dampener of 70 give -(200 - 270) / 70 = 1.
    				return -(prevTouchDeltaMag - touchDeltaMag) / ZoomDampener;
    			} else {
    				return 0.0f;
    			}
		    } else {
		        float scroll = Input.GetAxis("Mouse ScrollWheel");
		        // The scroll value is returned unscaled; the dampener applies only to pinch.
		        return scroll;
		    }
		}
	}
}

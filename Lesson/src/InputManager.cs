/*
 * Turns mouse, touch and arrow-key input into UnityEvents sent either to listeners tied to one
 * collider or to global listeners. One lazily created instance, reached through the static
 * Register and DealWith methods, keeps per-pointer state keyed by an ID string: the collider
 * pressed, the collider hovered, the last screen position, the summed drag and the press time.
 * Each frame Update feeds the three mouse buttons into GenericInputRay. That method raycasts for
 * the nearest collider with listeners of the needed kind, lets UI hits block it, and fires down,
 * drag, up, complete or hover events. Two-finger pinch and the scroll wheel drive the spread
 * event, and held arrow keys drive the dpad events.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Payload is the pointer ray, the button code and the pointer ID string.
/// </summary>
[System.Serializable]
public class ZalreviaClickEvent : UnityEvent<Ray, int, string>
{}

/// <summary>
/// Payload is the pointer ray and the pointer ID string.
/// </summary>
[System.Serializable]
public class ZalreviaHoverEvent : UnityEvent<Ray, string>
{}

/// <summary>
/// Payload is the ray, the frame's movement as a fraction of screen width and height, the button
/// code and the pointer ID.
/// </summary>
[System.Serializable]
public class ZalreviaDragEvent : UnityEvent<Ray, Vector2, int, string>
{}

/// <summary>
/// Carries an amount and a source string: spread sends a screen fraction with "screen", and
/// rotation passes on whatever DealWithControllerRotation receives.
/// </summary>
[System.Serializable]
public class ZalreviaSpreadEvent : UnityEvent<float, string>
{}

/// <summary>
/// Carries a direction and a source; the arrow keys send unit vectors with "keyboard".
/// </summary>
[System.Serializable]
public class ZalreviaDPadListener : UnityEvent<Vector2, string>
{}

public class InputManager : MonoBehaviour
{

	/// <summary>
	/// Set only by Instance(), which creates it on first use.
	/// </summary>
	private static InputManager _instance;

	/// <summary>
	/// The values match the buttonCode passed to events: 0, 1 and 2 are the mouse button indexes
	/// used by DealWithMouseClick, and leftClickOrSingleTouch is compared with buttonCode when a
	/// long press becomes a right click.
	/// </summary>
	public enum ButtonMapping
    {
        leftClickOrSingleTouch,
        rightClickOrDoubleTouch,
        middleClick,
        vrMainTrigger,
        vrMainThumb,
        vrSecondaryTrigger,
        vrSecondaryThumb
    }

	//clicks
	private Dictionary<Collider, ZalreviaClickEvent> clickDownListeners;

	/// <summary>
	/// A collider is a key only after a listener is registered for it, and ShootRaycastIntoScene
	/// only picks colliders that are keys in the dictionaries matching the raycast kind.
	/// </summary>
	private Dictionary<Collider, ZalreviaClickEvent> clickUpListeners;

	private Dictionary<Collider, ZalreviaClickEvent> clickCompleteListeners;

	private Dictionary<Collider, ZalreviaDragEvent> dragListeners;
		

	//hover
	private Dictionary<Collider, ZalreviaHoverEvent> hoverEnterListeners;
	
	private Dictionary<Collider, ZalreviaHoverEvent> hoverListeners;

	private Dictionary<Collider, ZalreviaHoverEvent> hoverExitListeners;


	//global
	private ZalreviaClickEvent globalClickDownListener;

	private ZalreviaClickEvent globalClickUpListener;

	private ZalreviaClickEvent globalClickCompleteListener;

	private ZalreviaDragEvent globalDragListener;

	private ZalreviaSpreadEvent globalSpreadListener;	
	/// <summary>
	/// Touch count from the previous frame, read by DealWithSpread before Update overwrites it.
	/// </summary>
	private int lastTouchCount = 0;

	/// <summary>
	/// Becomes true the first frame the mouse moves with no button held and no touches, and nothing
	/// here sets it back, so devices that only ever send touches run no hover raycasts.
	/// </summary>
	private bool platformSupportsHover = false;
	private Vector3 lastMousePos;
	private ZalreviaSpreadEvent globalRotateListener;
	private ZalreviaDPadListener globalDpadUpListener;
	private ZalreviaDPadListener globalDpadDownListener;
	private ZalreviaDPadListener globalDpadLeftListener;
	private ZalreviaDPadListener globalDpadRightListener;

	//hover helper
	private Dictionary<string, Collider> clickedByIDs;

	/// <summary>
	/// Collider each pointer ID is over, used to tell enter, stay and exit apart; clickedByIDs
	/// holds the collider under the pointer at press, so drag and up go to that collider wherever
	/// the pointer moves later.
	/// </summary>
	private Dictionary<string, Collider> hoveredByIDs;

	/// <summary>
	/// Holds the pointer's last screen position in pixels; the next held frame subtracts it to get
	/// that frame's movement.
	/// </summary>
	private Dictionary<string, Vector2> dragDeltaByIDs;

	/// <summary>
	/// Sum of per-frame drag magnitudes in screen fractions since the press, compared with
	/// maxDragToleranceForClickInPerc on release.
	/// </summary>
	private Dictionary<string, float> totalDragByIDs;
			
	/// <summary>
	/// Time.time at press; -99 until the ID's first press.
	/// </summary>
	private Dictionary<string, float> clickInitTimeByIDs;

	private Camera myCamera;

	/// <summary>
	/// When true, Update skips both mouse clicks and spread, so pinch and wheel stop as well.
	/// </summary>
	public bool ignoreMouseInput = false;
 
 	/// <summary>
 	/// Spread amount per unit of scroll-wheel axis: an axis value of 0.1 gives a spread of 0.045.
 	/// </summary>
 	private static float mouseWheelTickInScreenPerc = 0.45f;
 
 	/// <summary>
 	/// Compared against the summed drag magnitude in screen fractions: a release after a drag of
 	/// more than 2% of the screen is not a click.
 	/// </summary>
 	private static float maxDragToleranceForClickInPerc = 0.02f;

	/// <summary>
	/// Seconds a left press must be held before its complete event reaches the collider as button
	/// 1.
	/// </summary>
	private static float clickHoldTimeToChangeToRightClick = 1f;

	/// <summary>
	/// Pixel distance between the two touches last frame; -1 means no baseline yet.
	/// </summary>
	private float lastFingerDistance = -1;

	/// <summary>
	/// Every static entry point goes through this, so the first call to any of them creates the
	/// instance.
	/// </summary>
	static InputManager instance 
	{
		get 
		{
			return Instance();
		}
	}
	
	
	/// <summary>
	/// On first call creates a GameObject with this component and fills its dictionaries and
	/// events.
	/// </summary>
	static InputManager Instance()
	{		
		if(_instance==null)
		{
			//if no existing one, create one
			GameObject go = new GameObject("InputManager");
			_instance = go.AddComponent<InputManager>();
			_instance.Initialize();	
		}
				
		return _instance;
		
	}

	void Initialize()
	{
		//init dictionaries
		clickedByIDs = new Dictionary<string, Collider>();
		hoveredByIDs = new Dictionary<string, Collider>();
		dragDeltaByIDs = new Dictionary<string, Vector2>();
		totalDragByIDs = new Dictionary<string, float>();
		clickInitTimeByIDs = new Dictionary<string, float>();

		clickDownListeners = new Dictionary<Collider, ZalreviaClickEvent>();
		clickUpListeners = new Dictionary<Collider, ZalreviaClickEvent>();
		clickCompleteListeners = new Dictionary<Collider, ZalreviaClickEvent>();
		dragListeners = new Dictionary<Collider, ZalreviaDragEvent>();

		hoverEnterListeners = new Dictionary<Collider, ZalreviaHoverEvent>();
		hoverListeners = new Dictionary<Collider, ZalreviaHoverEvent>();
		hoverExitListeners = new Dictionary<Collider, ZalreviaHoverEvent>();

		// Read once here; every mouse ray and screen conversion uses this camera.
		myCamera = Camera.main;

        //init global events
        globalClickDownListener = new ZalreviaClickEvent();
        globalClickUpListener = new ZalreviaClickEvent();
        globalClickCompleteListener = new ZalreviaClickEvent();
		globalDragListener = new ZalreviaDragEvent();

		globalSpreadListener = new ZalreviaSpreadEvent();
		globalRotateListener = new ZalreviaSpreadEvent();

		globalDpadUpListener = new ZalreviaDPadListener();
		globalDpadDownListener = new ZalreviaDPadListener();
		globalDpadLeftListener = new ZalreviaDPadListener();
		globalDpadRightListener = new ZalreviaDPadListener();

		// Seeds the position so the first frame's comparison in DealWithMouseClick does not count
		// as movement.
		lastMousePos = Input.mousePosition;
	}

    /// <summary>
    /// DealWithSpread runs before lastTouchCount is updated, so it compares this frame's touches
    /// with last frame's.
    /// </summary>
    private void Update()
    {
		if(!ignoreMouseInput)
		{
			DealWithSpread();

        	DealWithMouseClick();
		}

		lastTouchCount = Input.touchCount;


        // GetKey fires the dpad event on every frame the key is held, not once per press.
        if (Input.GetKey(KeyCode.UpArrow))
        {
            DealWithDpadUp(Vector2.up, "keyboard");
        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
            DealWithDpadDown(Vector2.down, "keyboard");
        }

        if (Input.GetKey(KeyCode.LeftArrow))
        {
            DealWithDpadLeft(Vector2.left, "keyboard");
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
            DealWithDpadRight(Vector2.right, "keyboard");
        }
    }

	private void DealWithMouseClick()
	{
		// One ray from the mouse position serves all three buttons and hover this frame.
		Ray ray = myCamera.ScreenPointToRay (Input.mousePosition);


		// Per button, down, up and held are exclusive and checked in that order; each button has
		// its own ID so press and drag state stay separate.
		if (Input.GetMouseButtonDown (0)) {

			//screen
			DealWithGenericInputRay("ScreenInput0",true, false, false, ray, 0);

		} else if (Input.GetMouseButtonUp (0)) {

			//screen
			DealWithGenericInputRay("ScreenInput0",false, false, true, ray, 0);

		} else if (Input.GetMouseButton (0)) {

			//screen
			DealWithGenericInputRay("ScreenInput0",false, true, false, ray, 0);

		}

		if (Input.GetMouseButtonDown (1)) {
			//screen
			DealWithGenericInputRay("ScreenInput1",true, false, false, ray, 1);

		} else if (Input.GetMouseButtonUp (1)) {

			//screen
			DealWithGenericInputRay("ScreenInput1",false, false, true, ray, 1);

		} else if (Input.GetMouseButton (1)) {

			//screen
			DealWithGenericInputRay("ScreenInput1",false, true, false, ray, 1);
		}

		if (Input.GetMouseButtonDown (2)) {
			//screen
			DealWithGenericInputRay("ScreenInput2",true, false, false, ray, 2);
		} else if (Input.GetMouseButtonUp (2)) {
			//screen
			DealWithGenericInputRay("ScreenInput2",false, false, true, ray, 2);
		} else if (Input.GetMouseButton (2)) {
			//screen
			DealWithGenericInputRay("ScreenInput2",false, true, false, ray, 2);
		}


		// The middle button is not counted, so hover can still run while it is held.
		bool mouseClicked = Input.GetMouseButton (0) || Input.GetMouseButtonDown (0) || Input.GetMouseButtonUp (0) || Input.GetMouseButton(1) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonUp(1);
		if(lastMousePos != Input.mousePosition && !mouseClicked && Input.touchCount == 0)
		{
			platformSupportsHover = true;
		}
		lastMousePos = Input.mousePosition;			
		// hover
		if(!mouseClicked && platformSupportsHover)
		{
			//screen
			DealWithGenericInputRay("ScreenInput",false, false, false, ray, -1);
		}
	}

	/// <summary>
	/// Lets callers feed a ray under their own ID; down, held and up are checked in that order, and
	/// with all three false the call is treated as hover.
	/// </summary>
	public static void DealWithGenericInputRay(string ID, bool down, bool held, bool up, Ray ray, int buttonCode)
	{
		instance.GenericInputRay(ID, down, held, up, ray, buttonCode);
	}

	public void GenericInputRay(string ID, bool down, bool held, bool up, Ray ray, int buttonCode)
	{
		//init if given id doesn't exist
		if(!clickedByIDs.ContainsKey(ID))
		{
			// A new ID gets entries in all five dictionaries at once, so later lookups by that ID
			// cannot miss.
			clickedByIDs.Add(ID, null);
			hoveredByIDs.Add(ID, null);
			dragDeltaByIDs.Add(ID, Vector2.zero);
			totalDragByIDs.Add(ID, 0f);
			clickInitTimeByIDs.Add(ID, -99f);
		}

		//deal with clicks
		if(down)
		{
			// Only colliders with click, up, complete or drag listeners can be picked, and a UI
			// hit in front yields null, so the press then reaches only the global listeners.
			Collider collider = ShootRaycastIntoScene(ray, true, ID);
			clickedByIDs[ID] = collider;
			if(collider != null && clickDownListeners.ContainsKey(collider))
			{
				//element specific listener
				clickDownListeners[collider].Invoke(ray, buttonCode, ID);
			}
			//generic listener
			globalClickDownListener.Invoke(ray, buttonCode, ID);

			// Screen position of the ray origin becomes the drag baseline; resetting the sum and
			// stamping the time start a fresh click.
			dragDeltaByIDs[ID] = myCamera.WorldToScreenPoint(ray.origin);
			totalDragByIDs[ID] = 0f;
			clickInitTimeByIDs[ID] = Time.time;
		}
		else if(held)
		{
          	// Pixel movement since last frame divided by screen size: on a 1920x1080 screen a move
          	// of 96 pixels to the right gives delta (0.05, 0).
          	Vector2 delta = Vector2.Scale(((Vector2)myCamera.WorldToScreenPoint(ray.origin) - dragDeltaByIDs[ID]), new Vector2(1f / Screen.width, 1f / Screen.height));
			dragDeltaByIDs[ID] = myCamera.WorldToScreenPoint(ray.origin);
			if(clickedByIDs[ID] != null && dragListeners.ContainsKey(clickedByIDs[ID]))
			{				
				//element specific drag listener
				dragListeners[clickedByIDs[ID]].Invoke(ray, delta, buttonCode, ID);
			}
			//global drag listener
			globalDragListener.Invoke(ray, delta, buttonCode, ID);
			// Magnitudes add up even when movements cancel, so dragging away and back still voids
			// the click.
			totalDragByIDs[ID] += delta.magnitude;

		}
		else if(up)
		{
			if(clickedByIDs[ID] != null && clickUpListeners.ContainsKey(clickedByIDs[ID]))
			{
				//element specific listener
				clickUpListeners[clickedByIDs[ID]].Invoke(ray, buttonCode, ID);
			}
			//generic listener
			globalClickUpListener.Invoke(ray, buttonCode, ID);
			// Example: two held frames of 0.01 each sum to 0.02, which is not below 0.02, so no
			// complete event fires; the up events above fire either way.
			if(totalDragByIDs[ID] < maxDragToleranceForClickInPerc){
				if(clickedByIDs[ID] != null && clickCompleteListeners.ContainsKey(clickedByIDs[ID]))
				{

					// Example: a left press at Time.time 2.0 released at 3.5 lasts 1.5 s, more
					// than 1 s, so the collider's listener gets button 1 and ID "ScreenInput1";
					// the global complete listener below still gets the real button and ID.
					if( buttonCode == (int) ButtonMapping.leftClickOrSingleTouch && (Time.time - clickInitTimeByIDs[ID]) > clickHoldTimeToChangeToRightClick)
					{
						//element specific listener
						clickCompleteListeners[clickedByIDs[ID]].Invoke(ray, 1, "ScreenInput1");
					}
					else
					{
						//element specific listener
						clickCompleteListeners[clickedByIDs[ID]].Invoke(ray, buttonCode, ID);
					}
				}
				//generic listener
				globalClickCompleteListener.Invoke(ray, buttonCode, ID);
			}
		}
        else if(hoverListeners.Keys.Count > 0 || hoverEnterListeners.Keys.Count > 0 || hoverExitListeners.Keys.Count > 0)
        {
            //deal with hover
            Collider collider = ShootRaycastIntoScene(ray, false, ID);
            
            
            // Reached only when some hover listener exists. No previous collider fires enter; the
            // same collider fires stay; a different collider fires exit on the old one, then enter
            // on the new one.
            if(collider != null)
            {
                      
                if(hoveredByIDs[ID] == null)
                {
                    hoveredByIDs[ID] = collider;
                    if(hoverEnterListeners.ContainsKey(collider))
                    {
                        hoverEnterListeners[collider].Invoke(ray, ID);
                    }
                }
                else if(hoveredByIDs[ID] == collider)
                {

                    if(hoverListeners.ContainsKey(collider))
                    {
                        hoverListeners[collider].Invoke(ray, ID);
                    }
                }
                else if(hoveredByIDs[ID] != collider)
                {

                    if(hoverExitListeners.ContainsKey(hoveredByIDs[ID]))
                    {
                        hoverExitListeners[hoveredByIDs[ID]].Invoke(ray, ID);
                    }

                    hoveredByIDs[ID] = collider;

                     if(hoverEnterListeners.ContainsKey(collider))
                    {
                        hoverEnterListeners[collider].Invoke(ray, ID);
                    }
                }

            }
            else if(hoveredByIDs[ID] != null)
            {
                if(hoverExitListeners.ContainsKey(hoveredByIDs[ID]))
                {
                    hoverExitListeners[hoveredByIDs[ID]].Invoke(ray, ID);
                }

                // Clearing makes the next hit count as a fresh enter.
                hoveredByIDs[ID] = null;
            }

        }

	}

	/// <summary>
	/// Returns the collider that should receive interactions from this raycast - UI hits in front of it take precedence and yield no collider
	/// </summary>
	/// <param name="ray"></param>
	/// <param name="click"></param>
	/// <param name="axisID"></param>
	/// <returns></returns>
	private Collider ShootRaycastIntoScene(Ray ray, bool click, string axisID)
	{
		//do a 3D raycast first
		float minDistance = float.MaxValue;
		// RaycastAll gives no order guarantee, so the loop keeps the closest enabled, active
		// collider that has listeners of the requested kind.
		Collider returnCollider = null;
		
		
		//cast
		foreach(RaycastHit hit in Physics.RaycastAll(ray))
		{						
			if(hit.collider.enabled && hit.collider.gameObject.activeInHierarchy
				&&
				(	
					(click && clickDownListeners.ContainsKey(hit.collider))
					||
					(click && clickUpListeners.ContainsKey(hit.collider))
					||
					(click && clickCompleteListeners.ContainsKey(hit.collider))
					||
					(click && dragListeners.ContainsKey(hit.collider))
					||
					(!click && hoverEnterListeners.ContainsKey(hit.collider))
					||
					(!click && hoverListeners.ContainsKey(hit.collider))
					||
					(!click && hoverExitListeners.ContainsKey(hit.collider))
				))
			{
				if(hit.distance < minDistance)
				{
					minDistance = hit.distance;
					returnCollider = hit.collider;
				}
			}
		}


		// UI blocking applies only to IDs containing "ScreenInput" or equal to "GearVR"; other IDs
		// get 3D picking alone.
		if(axisID.Contains("ScreenInput") || axisID == "GearVR")
		{

			// Set up the new Pointer Event
			PointerEventData pointerData = new PointerEventData (EventSystem.current);
			// Set the Pointer Event Position to that of the mouse position
			pointerData.position = Input.mousePosition;


			if(axisID == "GearVR")
			{
				// "GearVR" samples the UI at the screen centre instead of the mouse position.
				pointerData.position = new Vector2 (Screen.width / 2, Screen.height / 2);
			}

 
			List<RaycastResult> UIRaycastResults = new List<UnityEngine.EventSystems.RaycastResult> ();

			EventSystem.current.RaycastAll (pointerData, UIRaycastResults);



			// Any UI result closer than the nearest 3D hit returns null; with no 3D hit
			// minDistance stays float.MaxValue, so any UI hit blocks.
			foreach (RaycastResult result in UIRaycastResults) {
			
					//and if it hits something..
				if (result.distance < minDistance) {
			
						//should override everything else - the player is actively interacting with the UI
					return null;
				}
			}
			
		}



		return returnCollider;
	}

	//INPUT DEALING - exposed static methods to control it


	private void DealWithSpread()
	{
		// Both last and this frame must have exactly two touches; the first such frame only
		// records a baseline.
		if(lastTouchCount == 2 && Input.touchCount == 2)
		{
			float finger1 = Vector3.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);

			if(lastFingerDistance < 0)
			{
				lastFingerDistance = finger1;
			}
			else
			{

				// Example: fingers moving from 300 to 354 pixels apart on a 1080x1920 screen give
				// 54 / 1920 ≈ 0.028; moving together gives a negative value.
				float delta = (finger1 - lastFingerDistance);

				float maxResolution = Mathf.Max(Screen.width, Screen.height);
			
				
				globalSpreadListener.Invoke((delta/maxResolution), "screen");
				
				lastFingerDistance = finger1;
			}
			
		}
		else
		{
			// Any other touch count clears the baseline, so a new pinch does not jump by the gap
			// since the last one.
			lastFingerDistance = -1f;
		}


		if(Input.GetAxis("Mouse ScrollWheel") != 0f)
		{
			
			globalSpreadListener.Invoke((mouseWheelTickInScreenPerc * Input.GetAxis("Mouse ScrollWheel")), "screen");
		}
	}


	/// <summary>
	/// With a null collider each non-null listener goes to a global event that fires for every
	/// pointer whatever it hits; otherwise it goes to that collider's event, which is created on
	/// first registration. Null listeners are skipped.
	/// </summary>
	public static void RegisterClickInputListener(Collider collider, UnityAction<Ray, int, string> clickListener = null, UnityAction<Ray, int, string> clickDownListener = null, UnityAction<Ray, int, string> clickUpListener = null, UnityAction<Ray, Vector2, int, string> dragListener = null)
	{
		if(collider == null)
		{
            if(clickDownListener != null)
            {
                instance.globalClickDownListener.AddListener(clickDownListener);
            }

            if(clickUpListener != null)
            {
                instance.globalClickUpListener.AddListener(clickUpListener);
            }

            if(clickListener != null)
            {
                instance.globalClickCompleteListener.AddListener(clickListener);
            }

            if(dragListener != null)
            {
                instance.globalDragListener.AddListener(dragListener);
            }
		}
		else
		{

			if( clickDownListener != null)
			{
				if(!instance.clickDownListeners.ContainsKey(collider))
				{
					ZalreviaClickEvent downEvent = new ZalreviaClickEvent();
					downEvent.AddListener(clickDownListener);
					instance.clickDownListeners.Add(collider, downEvent);
				}
				else if(clickDownListener != null)
				{
					instance.clickDownListeners[collider].AddListener(clickDownListener);
				}
			}
			
			if( clickUpListener != null)
			{
				if(!instance.clickUpListeners.ContainsKey(collider))
				{
					ZalreviaClickEvent upEvent = new ZalreviaClickEvent();
					upEvent.AddListener(clickUpListener);
					instance.clickUpListeners.Add(collider, upEvent);
				}
				else if(clickUpListener != null)
				{
					instance.clickUpListeners[collider].AddListener(clickUpListener);
				}
			}
			
			if( clickListener != null)
			{
				if(!instance.clickCompleteListeners.ContainsKey(collider))
				{
					ZalreviaClickEvent completeEvent = new ZalreviaClickEvent();
					completeEvent.AddListener(clickListener);
					instance.clickCompleteListeners.Add(collider, completeEvent);
				}
				else if(clickListener != null)
				{
					instance.clickCompleteListeners[collider].AddListener(clickListener);
				}
			}
			
			if( dragListener != null)
			{
				if(!instance.dragListeners.ContainsKey(collider))
				{
					ZalreviaDragEvent dragEvent = new ZalreviaDragEvent();
					dragEvent.AddListener(dragListener);
					instance.dragListeners.Add(collider, dragEvent);
				}
				else if(dragListener != null)
				{
					instance.dragListeners[collider].AddListener(dragListener);
				}
			}
		}
	}


		
	/// <summary>
	/// Hover needs a collider, since there are no global hover events.
	/// </summary>
	public static void RegisterHoverInputListener(Collider collider, UnityAction<Ray, string> hoverEnterListener = null, UnityAction<Ray, string> hoverListener = null, UnityAction<Ray, string> hoverExitListener = null)
	{

		if(collider == null)
		{
			Debug.LogError("Trying to register a hover listener without collider. Ignoring call");
			return;
		}


		if(hoverEnterListener != null)
		{
			if(!instance.hoverEnterListeners.ContainsKey(collider))
			{
				ZalreviaHoverEvent enterEvent = new ZalreviaHoverEvent();
				enterEvent.AddListener(hoverEnterListener);
				instance.hoverEnterListeners.Add(collider, enterEvent);
			}
			else if(hoverEnterListener != null)
			{
				instance.hoverEnterListeners[collider].AddListener(hoverEnterListener);
			}
		}
		
		if(hoverListener != null)
		{
			if(!instance.hoverListeners.ContainsKey(collider))
			{
				ZalreviaHoverEvent hoverEvent = new ZalreviaHoverEvent();
				hoverEvent.AddListener(hoverListener);
				instance.hoverListeners.Add(collider, hoverEvent);
			}
			else if(hoverListener != null)
			{
				instance.hoverListeners[collider].AddListener(hoverListener);
			}
		}
		
		if(hoverExitListener != null)
		{
			if(!instance.hoverExitListeners.ContainsKey(collider))
			{
				ZalreviaHoverEvent exitEvent = new ZalreviaHoverEvent();
				exitEvent.AddListener(hoverExitListener);
				instance.hoverExitListeners.Add(collider, exitEvent);
			}
			else if(hoverExitListener != null)
			{
				instance.hoverExitListeners[collider].AddListener(hoverExitListener);
			}
		}
		
	}
	
	
	
	public static void RegisterGlobalSpreadListener(UnityAction<float, string> spreadListener)
	{
		if(spreadListener != null)
		{
			instance.globalSpreadListener.AddListener(spreadListener);
		}
	}
	
	
	
	public static void RegisterGlobalRotateListener(UnityAction<float, string> rotateListener)
	{
		if(rotateListener != null)
		{
			instance.globalRotateListener.AddListener(rotateListener);
		}
	}
	
	
	/// <summary>
	/// Update reads no rotation input, so angles reach the global rotate listeners only through
	/// this call.
	/// </summary>
	public static void DealWithControllerRotation(float angle, string axis)
	{
		instance.globalRotateListener.Invoke(angle, axis);
	}
	
	
	
	public static void RegisterGlobalDpadUpListener(UnityAction<Vector2, string> dpadUpListener)
	{
		if(dpadUpListener != null)
		{
			instance.globalDpadUpListener.AddListener(dpadUpListener);
		}
	}
	
	
	/// <summary>
	/// Update calls this and its siblings with "keyboard"; other callers may pass their own source
	/// string.
	/// </summary>
	public static void DealWithDpadUp(Vector2 pos, string axis)
	{
		instance.globalDpadUpListener.Invoke(pos, axis);
	}
	
	
	public static void RegisterGlobalDpadDownListener(UnityAction<Vector2, string> dpadDownListener)
	{
		if(dpadDownListener != null)
		{
			instance.globalDpadDownListener.AddListener(dpadDownListener);
		}
	}
	
	
	
	public static void DealWithDpadDown(Vector2 pos, string axis)
	{
		instance.globalDpadDownListener.Invoke(pos, axis);
	}
	
	
	public static void RegisterGlobalDpadLeftListener(UnityAction<Vector2, string> dpadLeftListener)
	{
		if(dpadLeftListener != null)
		{
			instance.globalDpadLeftListener.AddListener(dpadLeftListener);
		}
	}
	
	
	public static void DealWithDpadLeft(Vector2 pos, string axis)
	{
		instance.globalDpadLeftListener.Invoke(pos, axis);
	}
	
	
	public static void RegisterGlobalDpadRightListener(UnityAction<Vector2, string> dpadRightListener)
	{
		if(dpadRightListener != null)
		{
			instance.globalDpadRightListener.AddListener(dpadRightListener);
		}
	}
	
	
	public static void DealWithDpadRight(Vector2 pos, string axis)
	{
		instance.globalDpadRightListener.Invoke(pos, axis);
	}

	/// <summary>
	/// Goes through instance, so it creates the manager if none exists yet.
	/// </summary>
	public static void SetIgnoreMouseInput(bool ignore)
	{
		instance.ignoreMouseInput = ignore;
	}

}

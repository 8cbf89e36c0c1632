/*
 * Owns the single scene camera rig and routes user input to whichever Viewpoint is currently
 * selected. Awake picks a camera rig from the VR flags, finds the main and feedback cameras by
 * name, registers drag and spread handlers with InputManager, selects the initial or a generated
 * fallback viewpoint, and builds the visual feedback objects. Each Update lets the selected
 * viewpoint's update handler move the camera unless input is locked, then hides feedback objects
 * whose display time has run out. Other code reaches the manager through the static instance, so
 * Awake must run before any static member is used.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;

public class MainCameraManager : MonoBehaviour
{
	/// <summary>
	/// Each value except FOCUS_POSITION must match the exact name of a child of the feedback canvas
	/// prefab, because Awake compares child names with ToString().
	/// </summary>
	public enum VisualFeedbackType {
		LIMITED_ZOOM_IN,
		LIMITED_ZOOM_OUT,
		LIMITED_ROTATION_RIGHT,
		LIMITED_ROTATION_LEFT,
		LIMITED_ROTATION_UP,
		LIMITED_ROTATION_DOWN,
		LIMITED_DRAG,
		FOCUS_POSITION,
		FADEOUT_PANEL
	};

	/// <summary>
	/// Set in Awake, and every static method goes through it, so only the last manager to wake is
	/// used.
	/// </summary>
	public static MainCameraManager instance;
	public static Transform camHolderTransform;
	public static Camera mainCam;
	public static Camera feedbackCam;
	
	/// <summary>
	/// Display time in seconds used by ShowVisualFeedback when no time is passed.
	/// </summary>
	public static float visualFeedbackShutoffTime = 0.2f;

	/// <summary>
	/// Built in Awake; it is used when initialViewpoint is unset or a null viewpoint is requested.
	/// </summary>
	private Viewpoint fallbackViewpoint;
	public Viewpoint initialViewpoint;

    private Viewpoint selected;
	private Viewpoint lastSelected;
    private ZalreviaSelectedEvent selectListeners;

	/// <summary>
	/// Types with no matching canvas child have no entry, so lookups check ContainsKey first.
	/// </summary>
	private Dictionary<VisualFeedbackType, GameObject> visualFeedbackGOs;
	/// <summary>
	/// Maps each shown feedback object to the Time.time after which Update deactivates it.
	/// </summary>
	private Dictionary<GameObject, float> visualsToShutoffAtTime;

	/// <summary>
	/// Counts down once per Update; while above zero, camera updates, drags and zoom are skipped.
	/// </summary>
	private int lockFrames;

	/// <summary>
	/// A left-button drag sets this and Update clears it at the end of the frame, so a right-button
	/// drag in the same frame as a rotation is ignored.
	/// </summary>
	private bool rotating;

    void Awake()
    {
        instance = this;

        this.selectListeners = new ZalreviaSelectedEvent();

        // Initialize runs first so the InterfaceInitializer VR flags are set before they choose
        // the rig below and before any viewpoint reads them.
        InterfaceInitializer ii = this.gameObject.GetComponent<InterfaceInitializer>();
        ii.Initialize();

		if (InterfaceInitializer.inVR) {
			if (InterfaceInitializer.htcViveVR) {
				this.htcViveCamera.SetActive (true);
			} else {
				this.gearVRCamera.SetActive (true);
			}
		} else {
			this.defaultCamera.SetActive (true);
		}

        camHolderTransform = gameObject.transform;

        // These names identify the cameras in each rig; if several children match, the last one
        // visited wins.
        foreach (Transform t in this.gameObject.GetComponentsInChildren<Transform>())
        {
            if (t.gameObject.name == "MainCamera" || t.gameObject.name == "Camera (head)" || t.gameObject.name == "CenterEyeAnchor")
            {
                mainCam = t.GetComponent<Camera>();
            }
            else if (t.gameObject.name == "FeedbackCamera")
            {
                feedbackCam = t.GetComponent<Camera>();
            }
			else if(t.gameObject.name == "InputModule" && t.gameObject.GetComponent<Wacki.LaserPointerInputModule>() != null)
			{
				this.viveVRCanvasAdaptor = t.gameObject.GetComponent<Wacki.LaserPointerInputModule>();
			}
			else if (t.gameObject.name == "OVRCameraRig")
			{
				this.gearVRCanvasAdaptor = t.gameObject.GetComponent<GearVRInputManager>();
			}
        }
        
		// Only the drag callback is registered; the nulls leave the other click events to other
		// listeners.
		InputManager.RegisterClickInputListener (null, null, null, null, DragAction);
        InputManager.RegisterGlobalSpreadListener(SpreadAction);

        // An empty object has no renderers, so AddDefaultViewpoint falls back to its 0.5 minimum
        // size; the values set below then replace the derived distances and camera position.
        GameObject fbVP = new GameObject("SceneCenter");
        fallbackViewpoint = Viewpoint.AddDefaultViewpoint(fbVP, "DefaultViewpoint");
        fallbackViewpoint.minRotationY = 5;
        fallbackViewpoint.minObservationDistance = 0.5f;
        fallbackViewpoint.maxObservationDistance = 1.5f;
        fallbackViewpoint.initCameraPosition.transform.position = new Vector3(0f, 0.5f, 1f);

        // Selection is instantaneous so the camera starts at the viewpoint rather than tweening
        // there; selectListeners must already exist because selection invokes it.
        if (initialViewpoint == null)
        {
            DoSelectViewpoint(fallbackViewpoint, true);
        }
        else
        {
            DoSelectViewpoint(initialViewpoint, true);
        }

		GameObject visfbCanv = Instantiate(Resources.Load<GameObject>("Style-default/CameraVisualFeedbackCanvas"));
		visfbCanv.name = "CameraVisualFeedbackCanvas";
		visfbCanv.GetComponent<Canvas>().worldCamera = feedbackCam;

		visualFeedbackGOs = new Dictionary<VisualFeedbackType, GameObject> ();

		// For each enum value, the first RectTransform named like it, inactive ones included,
		// becomes its feedback object.
		foreach (VisualFeedbackType type in System.Enum.GetValues(typeof(VisualFeedbackType))) {
			foreach (RectTransform rectTrans in visfbCanv.GetComponentsInChildren<RectTransform>(true)) {
				if (rectTrans.gameObject.name == type.ToString ()) {
					visualFeedbackGOs.Add (type, rectTrans.gameObject);
					break;
				}
			}
		}

		GameObject focusFeedbackGO = Instantiate(Resources.Load<GameObject>("Style-default/CameraFocusFeedback"));
		focusFeedbackGO.name = "CameraFocusFeedback";
		focusFeedbackGO.SetActive (false);

		// Added separately because it is a standalone object, not a canvas child; a canvas child
		// named FOCUS_POSITION would make this Add throw on the duplicate key.
		visualFeedbackGOs.Add (VisualFeedbackType.FOCUS_POSITION, focusFeedbackGO);

		visualsToShutoffAtTime = new Dictionary<GameObject, float> ();
    }

    void Update()
    {
        if (this.lockFrames <= 0)
        {
            this.selected.selectUpdate.UpdateViewpoint();
        }

		// Removals are collected first because changing the dictionary while enumerating its keys
		// throws.
		List<GameObject> toRemove = new List<GameObject> ();
		foreach (GameObject go in visualsToShutoffAtTime.Keys) {
			// The focus marker follows the selected viewpoint's focus for as long as it is shown.
			if (go.name == "CameraFocusFeedback") {
				go.transform.position = this.selected.cameraFocus.position;
			}
			
			// Example: shown at Time.time 10.0 with the default 0.2, it is hidden by the first
			// Update after 10.2.
			if (Time.time > visualsToShutoffAtTime [go]) {
				go.SetActive (false);
				toRemove.Add (go);
			}
		}

		foreach (GameObject go in toRemove) {
			visualsToShutoffAtTime.Remove (go);
		}

        // Decremented after the checks above, so LockCameraABit's value of 2 blocks camera updates
        // and input for about two frames.
        if (this.lockFrames > 0)
        {
            this.lockFrames--;
        }

		this.rotating = false;
    }

    /// <summary>
    /// Both entry points forward to the static instance, whichever component receives the call.
    /// </summary>
    public static void SelectViewpoint(Viewpoint v)
    {
        MainCameraManager.instance.DoSelectViewpoint(v);
    }

    public void RequestViewpointSelection(Viewpoint v)
    {
        MainCameraManager.instance.DoSelectViewpoint(v);
    }

    /// <summary>
    /// Initializes v if needed, tells the old viewpoint's tween it lost selection, records the
    /// previous selection, notifies listeners and then moves the camera with v's tween, instantly
    /// or animated. A null request is redirected to the fallback viewpoint through the static entry
    /// point, so that move is animated.
    /// </summary>
    void DoSelectViewpoint(Viewpoint v, bool instantaneous = false)
    {
        if (v == null)
        {
            Debug.LogWarning("Should not try to select null viewpoint, selecting fallback instead");
            if (this.fallbackViewpoint != null)
            {
                SelectViewpoint(this.fallbackViewpoint);
            }
            return;
        }

        // Init runs only once per viewpoint, so one selected before its Start has run still gets
        // its handlers built here.
        v.Init();

        // The viewpoint left stops its own tween, so it no longer moves the camera.
        if (this.selected != null && this.selected != v)
        {
            this.selected.selectTween.SendMessage("WasUnselected", SendMessageOptions.DontRequireReceiver);
        }

		// Reselecting the current viewpoint makes lastSelected equal to it.
		this.lastSelected = this.selected;
        this.selected = v;

        // Listeners run before the camera tween starts.
        this.selectListeners.Invoke(this.selected);
        
        v.selectTween.TweenCameraToViewpoint(instantaneous);
    }

	public Viewpoint PreviousSelection()
	{
		return this.lastSelected;
	}

    public Viewpoint CurrentSelection()
    {
        return this.selected;
    }

    /// <summary>
    /// The new listener is called once right away with the current selection, then on every later
    /// selection.
    /// </summary>
    public static void RegisterSelectionListener(UnityAction<Viewpoint> listener)
    {
        MainCameraManager.instance.selectListeners.AddListener(listener);
        listener(instance.selected);
    }
    
    /// <summary>
    /// Button 0 goes to the rotation handler and marks the frame as rotating; button 1 goes to the
    /// drag handler only if no rotation happened this frame. Other buttons do nothing, and in VR
    /// drags are ignored entirely.
    /// </summary>
    void DragAction(Ray pos, Vector2 delta, int button, string inputID)
    {
        if (this.lockFrames > 0)
        {
            return;
        }

		if (InterfaceInitializer.inVR) {
			return;
		}

		if (button == 0)
		{
			this.rotating = true;
			this.selected.selectRotate.Rotate (delta);
		}
		else if (button == 1 && !this.rotating)
		{
			this.selected.selectDrag.Drag (delta);
		}
    }

    /// <summary>
    /// Unlike drags, the spread amount reaches the zoom handler in VR too.
    /// </summary>
    void SpreadAction(float spread, string inputID)
    {
        if (this.lockFrames > 0)
        {
            return;
        }

        this.selected.selectZoom.UpdateZoom(spread);
    }

    /// <summary>
    /// Repeated calls reset the count to 2 rather than adding to it.
    /// </summary>
    public static void LockCameraABit()
    {
        instance.lockFrames = 2;
    }

	public static void ShowVisualFeedback(VisualFeedbackType type)
	{
		ShowVisualFeedback (type, visualFeedbackShutoffTime);
	}

	/// <summary>
	/// Turns on the feedback object and schedules it off time seconds later; calling again while it
	/// is shown only moves the shutoff time. Types without an object are ignored. Example: calls at
	/// 5.0 and 5.1 with 0.2 keep it visible until 5.3.
	/// </summary>
	public static void ShowVisualFeedback(VisualFeedbackType type, float time)
	{
		if (instance.visualFeedbackGOs.ContainsKey (type)) {
			if (instance.visualFeedbackGOs [type].name == "CameraFocusFeedback") {
				instance.visualFeedbackGOs [type].transform.position = instance.selected.cameraFocus.position;
			}

			instance.visualFeedbackGOs [type].SetActive (true);

			if (instance.visualsToShutoffAtTime.ContainsKey (instance.visualFeedbackGOs [type])) {
				instance.visualsToShutoffAtTime [instance.visualFeedbackGOs [type]] = Time.time + time;
			} else {
				instance.visualsToShutoffAtTime.Add (instance.visualFeedbackGOs [type], Time.time + time);
			}
		}
	}

	/// <summary>
	/// Returns null for types that no canvas child matched.
	/// </summary>
	public static GameObject GetVisualFeedbackGO(VisualFeedbackType type)
	{
		if (instance.visualFeedbackGOs.ContainsKey (type)) {
			return instance.visualFeedbackGOs [type];
		}

		return null;
	}

	/// <summary>
	/// gearVRCanvasAdaptor is tried first, then viveVRCanvasAdaptor; each is used only if it exists
	/// and is active in the hierarchy, and with neither the canvas is left unchanged.
	/// </summary>
	public static void AdaptCanvasToInputType(Canvas canvas)
	{
		if (instance.gearVRCanvasAdaptor != null && instance.gearVRCanvasAdaptor.gameObject.activeInHierarchy) {
			instance.gearVRCanvasAdaptor.AdaptCanvasToGearVR(canvas);
		} else if (instance.viveVRCanvasAdaptor != null && instance.viveVRCanvasAdaptor.gameObject.activeInHierarchy) {
			instance.viveVRCanvasAdaptor.AdaptCanvasToViveVR(canvas);
		}
	}

	/// <summary>
	/// Found in Awake from children named OVRCameraRig and InputModule; either may stay null.
	/// </summary>
	private GearVRInputManager gearVRCanvasAdaptor;
	private Wacki.LaserPointerInputModule viveVRCanvasAdaptor;

	/// <summary>
	/// Awake activates one of these three according to the VR flags.
	/// </summary>
	public GameObject defaultCamera;
	public GameObject htcViveCamera;
	public GameObject gearVRCamera;
}

/// <summary>
/// A concrete serializable subclass of the generic UnityEvent that carries the selected Viewpoint;
/// the manager invokes it on every selection.
/// </summary>
[System.Serializable]
public class ZalreviaSelectedEvent : UnityEvent<Viewpoint>
{
}

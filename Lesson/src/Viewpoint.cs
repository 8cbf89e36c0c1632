/*
 * Describes one camera station: where the camera starts, what it looks at, and the limits on zoom,
 * rotation and focus dragging. Init runs once, from Start or on first selection. It adjusts the
 * focus for VR, creates missing helper transforms and attaches the handler components that
 * MainCameraManager calls for selection, per-frame update, rotation, zoom and drag. An optional
 * focusMoveAllowedBox becomes a line, plane or volume limit for the drag handler and is then
 * removed. Static factories build viewpoints in code, sized from an object's renderer bounds or
 * from explicit camera and focus positions.
 */
using UnityEngine;

public class Viewpoint : MonoBehaviour
{
    public enum SelectMovementType
    {
        MOVE,
        TELEPORT
    }
    
    [Header("Camera position and focus:")]
    public Transform initCameraFocus;
	public Transform initCameraPosition;
    public Transform cameraFocus;
    /// <summary>
    /// Read only during Init to build drag limits; its collider component is destroyed afterwards.
    /// </summary>
    public BoxCollider focusMoveAllowedBox;
    public SelectMovementType selectionTweenType;
    public Transform vrFloorPos;
    public Transform vrContentPos;
	public Transform tutorPosition;

	public bool resetCameraFocusOnSelect = true;

    [Space(10)]
    public bool keepUserRotationInVR = false;

	public bool rotateVRContentToCamInit = true;

    [Space(10)]
    
    [Header("Zoom Control:")]
    public float minObservationDistance = 0.3f;
    public float maxObservationDistance = 1.2f;
    [Space(10)]
    
    [Header("Rotation Control X: (Relative)")]
    [Range(-180, 0)]
    public float minRotationX = -180;
    /// <summary>
    /// The Range attributes keep minRotationX in -180..0 and maxRotationX in 0..180 in the
    /// inspector; both Y limits stay within -80..80.
    /// </summary>
    [Range(0, 180)]
    public float maxRotationX = 180;
    [Header("Rotation Control X: (Absolute)")]
    [Range(-80, 80)]
    public float minRotationY = -65;
    [Range(-80, 80)]
    public float maxRotationY = 65;

    [Space(10)]
    
    [Header("Click Selection tools:")]
    public BoxCollider selectionBox;
	public bool hideSelectionBoxOnSelect = false;

    [Space(10)]

    [Header("UI Selection tools:")]
    public string viewpointDisplayName = string.Empty;
    [Tooltip("-1 means do not show. Lowest numbers show first")]
    public int uiSelectorPriority = -1;
    
    /// <summary>
    /// Makes Init run once, whether Start or a selection calls it first.
    /// </summary>
    private bool initialized = false;

    /// <summary>
    /// Filled by Init with components added to this GameObject, and null until Init has run.
    /// </summary>
    public VPSelectHandler selectTween;
    public VPUpdateHandler selectUpdate;
    public VPRotationHandler selectRotate;
    public VPZoomHandler selectZoom;
    public VPDragHandler selectDrag;

	/// <summary>
	/// Floor for the size returned by CalculateGODimensionsByBounds, so an object with no renderers
	/// or tiny ones still gets nonzero distances.
	/// </summary>
	private static float minDimension = 0.5f;
	/// <summary>
	/// Ratio between sorted box extents above which SetupFocusMovement treats the smaller extent as
	/// negligible.
	/// </summary>
	private static float minFactorToIgnoreBoxDimension = 4f;

    // Use this for initialization
    void Start()
    {
        Init();
    }

    public void Init()
    {
        if (this.initialized)
        {
            return;
        }
        this.initialized = true;

		// Example: camera at (0,0,0) and focus at (0,0,2) moves the focus to (0,0,0.05), keeping
		// its direction but only 0.05 units away.
		if (InterfaceInitializer.mockVR) {
			Vector3 diff = initCameraFocus.position - initCameraPosition.position;
			initCameraFocus.position = initCameraPosition.position + diff.normalized * 0.05f; // push focus position
		}

        // Levels the focus to camera height so the starting view direction is horizontal.
        if (InterfaceInitializer.inVR || InterfaceInitializer.mockVR)
        {
			Vector3 pos = this.initCameraFocus.position;
			pos.y = this.initCameraPosition.position.y;
			this.initCameraFocus.position = pos;
        }

		// The guard above keeps this runtime focus from being created twice.
		GameObject focus = new GameObject ("CameraFocus");
		this.cameraFocus = focus.transform;
		this.cameraFocus.parent = this.gameObject.transform;

		// additional VR Stuff:
		if (this.vrFloorPos == null) {
			// If several children are named VRFloor, the last one visited wins; the searches below
			// behave the same way.
			foreach (Transform t in gameObject.GetComponentsInChildren<Transform>()) {
				if (t.gameObject.name == "VRFloor") {
					this.vrFloorPos = t;	
				}
			}
			
			if (this.vrFloorPos == null) {
				GameObject vrPos = new GameObject ("VRFloor");
				this.vrFloorPos = vrPos.transform;
				this.vrFloorPos.parent = this.transform;
				this.vrFloorPos.localPosition = new Vector3 (0, -1.8f, 0); // place 1.8m under center
			}
		}

		if (this.vrContentPos == null) {
			foreach (Transform t in gameObject.GetComponentsInChildren<Transform>()) {
				if (t.gameObject.name == "VRContentTextPosition") {
					this.vrContentPos = t;	
				}
			}

			if (this.vrContentPos == null) {
				GameObject vrContPos = new GameObject ("VRContentTextPosition");
				this.vrContentPos = vrContPos.transform;
				this.vrContentPos.parent = this.transform;
				this.vrContentPos.localPosition = new Vector3 (-3f, 2, -3);
				
				this.vrContentPos.localScale = new Vector3 (0.66f, 0.66f, 0.66f);
				
				// Faces the camera, then aims at a point one unit behind itself at its own height,
				// so it ends up facing horizontally away from initCameraPosition with no tilt.
				this.vrContentPos.LookAt (this.initCameraPosition, Vector3.up);
				Vector3 lookDir = this.vrContentPos.position - this.vrContentPos.forward;
				lookDir.y = this.vrContentPos.position.y;
				this.vrContentPos.LookAt (lookDir, Vector3.up);
			}
		}

		// Applies the same horizontal turn to any content position, including one assigned in the
		// inspector.
		if (rotateVRContentToCamInit) {
			this.vrContentPos.LookAt (this.initCameraPosition, Vector3.up);
			Vector3 lookDir = this.vrContentPos.position - this.vrContentPos.forward;
			lookDir.y = this.vrContentPos.position.y;
			this.vrContentPos.LookAt (lookDir, Vector3.up);
		}

		if (this.tutorPosition == null) {
			foreach (Transform t in gameObject.GetComponentsInChildren<Transform>()) {
				if (t.gameObject.name == "TutorPosition") {
					this.tutorPosition = t;
				}
			}

			if (this.tutorPosition == null) {
				GameObject tutorPositionGO = new GameObject("TutorPosition");
				this.tutorPosition = tutorPositionGO.transform;
				this.tutorPosition.parent = this.transform;

				this.tutorPosition.localPosition = new Vector3(-1.5f,-0.5f,2f);
			}
		}


        // VR and mock VR use fade and teleport whatever selectionTweenType says.
        if (this.selectionTweenType == SelectMovementType.TELEPORT || InterfaceInitializer.inVR || InterfaceInitializer.mockVR)
        {
            // teleport is the only way to move camera in VR!
            this.selectTween = this.gameObject.AddComponent<VPSelectFadeAndTeleport>();
			((VPSelectFadeAndTeleport) this.selectTween).keepOrientationInVR = this.keepUserRotationInVR;
        }
        else if (this.selectionTweenType == SelectMovementType.MOVE)
        {
            this.selectTween = this.gameObject.AddComponent<VPSelectMoveTween>();
        }
        else
        {
            this.selectTween = this.gameObject.AddComponent<VPSelectMoveTween>();
        }
        this.selectTween.Init(this);

        // keepUserRotationInVR picks a handler that leaves orientation alone instead of one that
        // turns the camera toward the focus.
        if (InterfaceInitializer.inVR || InterfaceInitializer.mockVR)
        {
			if (this.keepUserRotationInVR) {
				this.selectUpdate = this.gameObject.AddComponent<VPUpdateDoNothingForVR> ();
			}
			else {
				this.selectUpdate = this.gameObject.AddComponent<VPUpdateToLookAtFocus>();
			}
        }
        else
        {
            this.selectUpdate = this.gameObject.AddComponent<VPUpdateToLookAtFocus>();
        }
        this.selectUpdate.Init(this);

        // SetupFocusMovement and the clamp below cast selectDrag to VPDragMoveFocusAndCamera, so
        // it must be added and initialized before them.
        this.selectRotate = this.gameObject.AddComponent<VPRotationHoverFocus>();
        this.selectRotate.Init(this);
        this.selectZoom = this.gameObject.AddComponent<VPZoomMoveInOut>();
        this.selectZoom.Init(this);
        this.selectDrag = this.gameObject.AddComponent<VPDragMoveFocusAndCamera>();
        this.selectDrag.Init(this);

        if (this.focusMoveAllowedBox != null)
        {
            SetupFocusMovement();
        }

		// Outside VR the starting focus moves to the nearest point within the drag limits just
		// built, so cameraFocus starts inside them.
		if (!InterfaceInitializer.inVR && !InterfaceInitializer.mockVR) {
			this.initCameraFocus.position = ((VPDragMoveFocusAndCamera) this.selectDrag).GetClosesPositionWithinBounds (this.initCameraFocus.position);
		}
		
		this.cameraFocus.position = this.initCameraFocus.position;
		
		// A click selector is added only when selectionBox is set and none exists yet.
		if (this.selectionBox != null && this.gameObject.GetComponent<GOClickToSelectVP>() == null)
		{
			GOClickToSelectVP selClick = this.gameObject.AddComponent<GOClickToSelectVP>();
			selClick.viewPoint = this;
			selClick.myCollider = this.selectionBox;
			selClick.disableColliderWhenVPSelected = this.hideSelectionBoxOnSelect;
		}
    }

    /// <summary>
    /// Sorts the three world-space box extents (size times lossyScale) and picks the drag limit
    /// from their ratios. The largest axis becomes focusDir and the second largest becomes
    /// initFocusDir, with right and the x extent as the default for both.
    /// </summary>
    public void SetupFocusMovement()
    {
        Vector3 size = this.focusMoveAllowedBox.size;
        Vector3 scale = this.focusMoveAllowedBox.transform.lossyScale;

        float[] order = { size.x * scale.x, size.y * scale.y, size.z * scale.z };

        System.Array.Sort(order);

        Vector3 focusDir = this.focusMoveAllowedBox.transform.right;
        Vector3 initFocusDir = this.focusMoveAllowedBox.transform.right;

        float focusDim = size.x * scale.x;
        float initFocusDim = size.x * scale.x;

        bool assignedFocus = false;
        bool assignedInit = false;

        // Example: extents x=1, y=3, z=2 sort to [1,2,3]; y is largest, so focusDir is up with 3,
        // and z, in the middle, sets initFocusDir to forward with 2.
        if ((size.y * scale.y).Equals(order[2]))
        {
            focusDir = this.focusMoveAllowedBox.transform.up;
            focusDim = size.y * scale.y;
            assignedFocus = true;
        }
        else if ((size.z * scale.z).Equals(order[2]))
        {
            focusDir = this.focusMoveAllowedBox.transform.forward;
            focusDim = size.z * scale.z;
            assignedInit = true;
        }

        // The flags keep the axis chosen as largest from also being taken as second; if neither y
        // nor z is second, x stays second.
        if ((size.y * scale.y).Equals(order[1]) && !assignedFocus)
        {
            initFocusDir = this.focusMoveAllowedBox.transform.up;
            initFocusDim = size.y * scale.y;
        }
        else if ((size.z * scale.z).Equals(order[1]) && !assignedInit)
        {
            initFocusDir = this.focusMoveAllowedBox.transform.forward;
            initFocusDim = size.z * scale.z;
        }

        // Example: extents 0.2, 0.2 and 4 give 4 > 0.8, so a 4-unit line along forward through the
        // box position is used. Extents 2, 0.1 and 3 give a plane spanned by forward (3) and right
        // (2), since 3 is not above 8 but 2 is above 0.4.
        if (order[2] > minFactorToIgnoreBoxDimension * order[1])
        {
            // if the greatest dimension is much larger than the second greatest (factor 4), make it a percentage slider
            ((VPDragMoveFocusAndCamera) this.selectDrag).SetupDragLine(this.focusMoveAllowedBox.transform.position, focusDir, focusDim);
        }
        else if (order[1] > minFactorToIgnoreBoxDimension * order[0])
        {
            // if the two greatest dimensions are much larger than the third greatest (factor 4), make it an axes plane
            ((VPDragMoveFocusAndCamera) this.selectDrag).SetupDragPlane(this.focusMoveAllowedBox.transform.position, focusDir, focusDim, initFocusDir, initFocusDim);
        }
        else
        {
            // otherwise the dimensions are close, so fall back on a volume
            ((VPDragMoveFocusAndCamera) this.selectDrag).SetupDragVolume(
                this.focusMoveAllowedBox.transform.position,
                this.focusMoveAllowedBox.transform.right, size.x*scale.x,
                this.focusMoveAllowedBox.transform.up, size.y*scale.y,
                this.focusMoveAllowedBox.transform.forward, size.z*scale.z);
        }

        // Removes only the BoxCollider component, at the end of the frame; its GameObject stays.
        Destroy(this.focusMoveAllowedBox);
    }

	/// <summary>
	/// Builds a viewpoint under go focused on the centre c of go's renderer bounds, with distances
	/// scaled by the largest extent maxDim. Example: bounds of 2×1×1 give a camera at c plus go's
	/// forward times 2, distances 1.1 to 3, a floor 1.8 below c, and a tutor position 2.4 back from
	/// c and 1 up.
	/// </summary>
	public static Viewpoint AddDefaultViewpoint(GameObject go, string name)
	{
		GameObject vpholder = CreateVPGameObject (go, name);
		Viewpoint vp = vpholder.AddComponent<Viewpoint>();

		Vector3 center;
		float maxDim = CalculateGODimensionsByBounds (go, out center);

		GameObject centerHolder = new GameObject("Center");
		centerHolder.transform.parent = vpholder.transform;
		centerHolder.transform.position = center;
		vp.initCameraFocus = centerHolder.transform;

		GameObject vrFloorHolder = new GameObject ("VRFloor");
		vrFloorHolder.transform.parent = vpholder.transform;
		vrFloorHolder.transform.position = center - Vector3.up*1.8f;
		vp.vrFloorPos = vrFloorHolder.transform;

		GameObject tutorPosHolder = new GameObject ("TutorPosition");
		tutorPosHolder.transform.parent = vpholder.transform;
		// vpholder was created unrotated and keeps that world rotation when parented, so this
		// offset follows world forward, while the camera position below uses go's forward.
		tutorPosHolder.transform.position = center - vpholder.transform.forward * maxDim * 1.2f + Vector3.up;
		vp.tutorPosition = tutorPosHolder.transform;

		// With no renderers maxDim is 0.5, giving distances 0.275 to 0.75.
		vp.minObservationDistance = maxDim * 0.55f;
		vp.maxObservationDistance = maxDim * 1.5f;

		GameObject positionHolder = new GameObject ("CameraPos");
		positionHolder.transform.parent = vpholder.transform;
		positionHolder.transform.position = center + go.transform.forward * maxDim;
		vp.initCameraPosition = positionHolder.transform;

		// Uses the same default placement and turn as Init, so Init later finds vrContentPos
		// already set.
		GameObject vrContentHolder = new GameObject ("VRContentTextPosition");
		vp.vrContentPos = vrContentHolder.transform;
		vp.vrContentPos.parent = vp.transform;
		
		vp.vrContentPos.localPosition = new Vector3 (-3, 2, -3);
		
		vp.vrContentPos.localScale = new Vector3 (0.66f, 0.66f, 0.66f);
		
		vp.vrContentPos.LookAt (vp.initCameraPosition, Vector3.up);
		Vector3 lookDir = vp.vrContentPos.position - vp.vrContentPos.forward;
		lookDir.y = vp.vrContentPos.position.y;
		vp.vrContentPos.LookAt (lookDir, Vector3.up);

		return vp;
	}

    /// <summary>
    /// Builds a viewpoint under go from explicit world positions. For a camera-to-focus distance d,
    /// zoom runs from d/2 to 3d/2, so d = 2 gives 1 to 3.
    /// </summary>
    public static Viewpoint AddViewpoint(GameObject go, string name, Vector3 camPos, Vector3 camFocus, GameObject clickBox = null, GameObject dragBox = null)
    {
        GameObject vpholder = CreateVPGameObject(go, name);
        Viewpoint vp = vpholder.AddComponent<Viewpoint>();

        GameObject centerHolder = new GameObject("Center");
        centerHolder.transform.parent = vpholder.transform;
        centerHolder.transform.position = camFocus;
        vp.initCameraFocus = centerHolder.transform;

        GameObject positionHolder = new GameObject("CameraPos");
        positionHolder.transform.parent = vpholder.transform;
        positionHolder.transform.position = camPos;
        vp.initCameraPosition = positionHolder.transform;
		
		vp.minObservationDistance = Vector3.Distance(camPos, camFocus)*0.5f;
		vp.maxObservationDistance = vp.minObservationDistance*3f;

        // clickBox moves under vpholder so its local transform can be copied to a new holder.
        // Adding a BoxCollider lets Unity fit it to any mesh the object has. Its size and center
        // are copied, then clickBox is destroyed at once, so callers must not use it afterwards.
        if (clickBox != null)
        {
            GameObject clickBoxHolder = new GameObject("ClickBox");
            clickBoxHolder.transform.parent = vpholder.transform;
            clickBox.transform.parent = vpholder.transform;
            clickBox.AddComponent<BoxCollider>();
            clickBoxHolder.transform.localPosition = clickBox.transform.localPosition;
            clickBoxHolder.transform.localRotation = clickBox.transform.localRotation;
            clickBoxHolder.transform.localScale = clickBox.transform.localScale;
            
            vp.selectionBox = clickBoxHolder.AddComponent<BoxCollider>();
            vp.selectionBox.size = clickBox.GetComponent<BoxCollider>().size;
            vp.selectionBox.center = clickBox.GetComponent<BoxCollider>().center;
            DestroyImmediate(clickBox);
        }

        // Same steps for dragBox; the copied collider becomes focusMoveAllowedBox, which Init
        // turns into drag limits.
        if (dragBox != null)
        {
            GameObject dragBoxHolder = new GameObject("DragBox");
            dragBoxHolder.transform.parent = vpholder.transform;

            dragBox.transform.parent = vpholder.transform;
            dragBox.AddComponent<BoxCollider>();
            dragBoxHolder.transform.localPosition = dragBox.transform.localPosition;
            dragBoxHolder.transform.localRotation = dragBox.transform.localRotation;
            dragBoxHolder.transform.localScale = dragBox.transform.localScale;

            vp.focusMoveAllowedBox = dragBoxHolder.AddComponent<BoxCollider>();
            vp.focusMoveAllowedBox.size = dragBox.GetComponent<BoxCollider>().size;
            vp.focusMoveAllowedBox.center = dragBox.GetComponent<BoxCollider>().center;
            DestroyImmediate(dragBox);
        }
        
        return vp;
    }

    /// <summary>
    /// Creates the named holder as a child of parent at its local origin.
    /// </summary>
    private static GameObject CreateVPGameObject(GameObject parent, string name)
    {
        GameObject vpPar = new GameObject(name);
        Transform vpParTrans = vpPar.transform;
        vpParTrans.parent = parent.transform;
        vpParTrans.localPosition = Vector3.zero;

        return vpPar;
    }

    /// <summary>
    /// Returns the largest extent of the union of go's renderer bounds, at least minDimension, and
    /// passes the union's centre out through center.
    /// </summary>
    private static float CalculateGODimensionsByBounds(GameObject go, out Vector3 center)
    {
        Bounds bnds = new Bounds();
        bool initBnd = false;
        foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>()) {
            // The first renderer seeds the bounds because encapsulating into a default Bounds
            // would also take in the world origin; with no renderers, center stays at the origin.
            if (!initBnd) {
                bnds = renderer.bounds;
                initBnd = true;
            }else {
                bnds.Encapsulate (renderer.bounds);
            }
        }

        center = bnds.center;
        return Mathf.Max (bnds.size.x, bnds.size.y, bnds.size.z, minDimension);
    }
}

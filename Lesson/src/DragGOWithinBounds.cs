/*
 * Lets the user drag this object with a pointer ray, keeping it on a line segment, in a rectangle
 * or inside a box chosen from the shape of moveAllowBox. Awake registers Down, Up and Drag for the
 * object's collider with InputManager, plus a global Spread listener. Down re-classifies the box
 * and records the grab offset and depth. It can also start a coroutine that flies the object into
 * a VR hand. Drag turns each new ray into a clamped position, while Update and Spread change the
 * ray depth used for VOLUME and NONE. pressed, rayDistance, clickDelta and lastRay are shared
 * across these callbacks.
 */
using UnityEngine;
using System.Collections;



/// <summary>
/// Moves this object along the pointer ray while pressed, limited to a line, plane or box taken
/// from moveAllowBox; a grip press on an ZalreviaKey with pullToHand first flies it into the hand.
/// </summary>
public class DragGOWithinBounds : MonoBehaviour
{
	


	/// <summary>
	/// Selects the constraint Drag applies. LINEAR keeps the object on the segment pointA–pointB,
	/// PLANE keeps it in a bounded rectangle, VOLUME keeps it in an oriented box, and NONE leaves
	/// it free at rayDistance along the ray.
	/// </summary>
	private enum DragAreaType
	{
		LINEAR,
		PLANE,
		VOLUME,
		NONE
	}

	/// <summary>
	/// Stays NONE unless SetupLimitType runs, and that happens only when moveAllowBox is set.
	/// </summary>
	private DragAreaType areaType = DragAreaType.NONE;

	/// <summary>
	/// SetupLimitType compares the sorted side lengths against this ratio. Sides 10, 2, 1 give
	/// LINEAR (10 &gt; 8). Sides 5, 4, 0.5 give PLANE (5 ≤ 16 but 4 &gt; 2). Sides 3, 2, 1 give
	/// VOLUME.
	/// </summary>
	private float minFactorToIgnoreBoxDimension = 4.0f;

	//Drag area
	public Vector3 pointA;
	/// <summary>
	/// Overwritten by SetupDragLine each time the box is classified as LINEAR, so the values set
	/// here hold only until then.
	/// </summary>
	public Vector3 pointB;

	public float lineSize;


	/// <summary>
	/// PLANE state: a plane through the box centre spanned by the longest and middle box axes, with
	/// those sides' world lengths as planSize1 and planSize2.
	/// </summary>
	private Plane dragPlane;
	private Vector3 planDir1;
	private Vector3 planDir2;
	private Vector3 dragPlaneCenter;
	private float planSize1;
	private float planSize2;

	/// <summary>
	/// VOLUME state: the box's own right, up and forward axes with their scaled side lengths,
	/// centred on the box position.
	/// </summary>
	private Vector3 volDir1;
	private Vector3 volDir2;
	private Vector3 volDir3;
	private Vector3 volCenter;
	private float volSize1;
	private float volSize2;
	private float volSize3;

	
	/// <summary>
	/// Depth along the ray at which VOLUME and NONE place the drag point. Down sets it from the
	/// grab point, and Update and Spread then move it within minRayDist to maxRayDist.
	/// </summary>
	private float rayDistance;
	private float minRayDist;
	private float maxRayDist;

	/// <summary>
	/// Most recent pointer ray, kept so Spread can re-run Drag without a new input event.
	/// </summary>
	private Ray lastRay;

	public Collider myMoveCollider;
	public BoxCollider moveAllowBox;

	public bool pressed = false;
	public GameObject pressedFeedback;

	public bool useClickDelta = true;
	/// <summary>
	/// Offset from the object's position to the grabbed point, so the grabbed spot, not the pivot,
	/// follows the ray.
	/// </summary>
	private Vector3 clickDelta;

	private GameObject allowedAreaFeedback;
	public bool showAllowedAreaFeedback;

	private float feedbackLineSize = 0.01f;

	/// <summary>
	/// Duration in seconds of the fly-to-hand motion. timeToArrive counts down from it, and Drag
	/// reads it to decide when to snap.
	/// </summary>
	private float timeToSnapToHoldingPos = 0.5f;
	public Transform holdingPosition;
	private float timeToArrive;

	/// <summary>
	/// Receives a haptic pulse on each frame of the fly-in; Up clears it.
	/// </summary>
	public SteamVR_Controller.Device deviceHoldingMe;

	public void Awake()
	{
		// Falls back to this object's own collider. Without one, the component disables itself
		// before registering, so it never gets input callbacks.
		if (myMoveCollider == null) {
			myMoveCollider = this.gameObject.GetComponent<Collider> ();
		}

		if (myMoveCollider == null) {
			Debug.LogError ("Improperly setup DragGOWithinBounds, no collider. Disabling self");
			this.enabled = false;
			return;
		}
			
		// Down, Up and Drag fire only for this collider. Spread is global, which is why Spread
		// checks pressed.
		InputManager.RegisterClickInputListener (myMoveCollider, null, Down, Up, Drag);
		InputManager.RegisterGlobalSpreadListener (Spread);

		// All distances scale with the smallest world-bounds side. Bounds 0.5×1×2 give
		// feedbackLineSize 0.05, minRayDist 0.5 and maxRayDist 17.5.
		feedbackLineSize = Mathf.Min (new float[]{ myMoveCollider.bounds.size.x, myMoveCollider.bounds.size.y, myMoveCollider.bounds.size.z }) * 0.1f;


		minRayDist = feedbackLineSize * 10.0f;
		maxRayDist = feedbackLineSize * 350.0f;

		if (moveAllowBox == null) {
			areaType = DragAreaType.NONE;
		} else {
			// The box only describes the allowed region, so its collider is switched off and takes
			// no part in collisions or raycasts.
			moveAllowBox.enabled = false;

			SetupLimitType ();
		}

		pressed = false;
		if (pressedFeedback != null) {
			pressedFeedback.SetActive (false);
		}
	}



	/// <summary>
	/// Runs on press. It refreshes the area, sets pressed, may start the pull into the hand, and
	/// measures clickDelta and rayDistance for the drags that follow.
	/// </summary>
	private void Down(Ray pos, int button, string axis)
	{
		if (moveAllowBox != null) {
			// Re-classifying on each press picks up any change to the box's size or transform
			// since Awake, and rebuilds the feedback object.
			SetupLimitType ();
		}

		pressed = true;
		lastRay = pos;

		if (pressedFeedback != null) {
			pressedFeedback.SetActive (true);
		}


		// Only grip buttons take the pull-to-hand path. The side is decided by comparing with
		// RGRIP, so LGRIP means left.
		if (button == (int)SingleInteractionManager.InputButtons.LGRIP || button == (int)SingleInteractionManager.InputButtons.RGRIP) {
			if (this.gameObject.GetComponent<ZalreviaKey> () != null && this.gameObject.GetComponent<ZalreviaKey> ().pullToHand) {

				if (this.gameObject.GetComponent<ZalreviaKey> ().hideLaserWhenHeld) {
					VRInputManager.instance.ShowLaser (button == (int)SingleInteractionManager.InputButtons.RGRIP, false);
				} else {
					VRInputManager.instance.ShowLaserShootingFeedback(button == (int)SingleInteractionManager.InputButtons.RGRIP, true);
				}



				// A non-null holdingPosition makes Drag skip normal dragging until Up clears it.
				holdingPosition = VRInputManager.instance.GetVRHoldingPosition (button == (int)SingleInteractionManager.InputButtons.RGRIP);
				if (button == (int)SingleInteractionManager.InputButtons.RGRIP) {
					deviceHoldingMe = VRInputManager.instance.rightDevice;
				} else {
					deviceHoldingMe = VRInputManager.instance.leftDevice;
				}
				// Reset before the coroutine starts, because both the coroutine and Drag read it.
				timeToArrive = timeToSnapToHoldingPos;
				// Started by name so that Up can stop it with the same string.
				StartCoroutine ("GoToHolderPosition");
			}
		}

		//figure out the new focus by casting a ray into the
		Vector3 planenormal = -MainCameraManager.mainCam.transform.forward;
		Vector3 planePosition = this.transform.position;
		Vector3 interPos;

		// Intersects the ray with a plane through the object's position facing the camera, which
		// gives the grabbed point in world space.
		Math3D.LinePlaneIntersection (out interPos, pos.origin, pos.direction, planenormal, planePosition);

		// An object at (0,0,5) hit at (0.2,0.1,5) gets clickDelta (0.2,0.1,0).
		clickDelta = interPos - this.transform.position;

		if (!useClickDelta) {
			clickDelta = Vector3.zero;
		}




		// Later VOLUME and NONE drags start at the same depth as the grab.
		rayDistance = Vector3.Distance (interPos, pos.origin);

		// Shown only while pressed; Up hides it again.
		if (allowedAreaFeedback != null) {
			allowedAreaFeedback.SetActive (true);
		}
	}

	/// <summary>
	/// Sorts the three world side lengths (size × lossyScale) and takes the longest side's axis as
	/// mainDir and the middle side's axis as secundaryDir, both defaulting to right.
	/// minFactorToIgnoreBoxDimension then decides between line, plane and volume.
	/// </summary>
	public void SetupLimitType()
	{
		Vector3 size = moveAllowBox.size;
		Vector3 scale = moveAllowBox.transform.lossyScale;

		float[] values = new float[]{ size.x * scale.x, size.y * scale.y, size.z * scale.z };
		System.Array.Sort (values);

		Vector3 mainDir = moveAllowBox.transform.right;
		Vector3 secundaryDir = moveAllowBox.transform.right;
		float mainDirSize = size.x * scale.x;
		float secondarySize = size.x * scale.x;

		//select MAIN
		if ((size.y * scale.y).Equals (values [2])) {
			mainDir = moveAllowBox.transform.up;
			mainDirSize = size.y * scale.y;
		} else if((size.z * scale.z).Equals(values [2])) {
			mainDir = moveAllowBox.transform.forward;
			mainDirSize = size.z * scale.z;
		}

		//select SECONDARY (not the axis already taken as MAIN when two sides are equal)
		if ((size.y * scale.y).Equals (values [1]) && mainDir != moveAllowBox.transform.up) {
			secundaryDir = moveAllowBox.transform.up;
			secondarySize = size.y * scale.y;
		} else if((size.z * scale.z).Equals(values [1]) && mainDir != moveAllowBox.transform.forward) {
			secundaryDir = moveAllowBox.transform.forward;
			secondarySize = size.z * scale.z;
		}

		if (values [2] > minFactorToIgnoreBoxDimension * values [1]) {
			SetupDragLine (moveAllowBox.transform.position, mainDir, mainDirSize);
		} else if (values [1] > minFactorToIgnoreBoxDimension * values [0]) {
			SetupDragPlane (moveAllowBox.transform.position, mainDir, mainDirSize, secundaryDir, secondarySize);
		} else {
			// VOLUME always uses the box's right, up and forward axes in that order, not the
			// sorted ones.
			SetupDragVolume (moveAllowBox.transform.position, moveAllowBox.transform.right, size.x * scale.x, moveAllowBox.transform.up, size.y * scale.y, moveAllowBox.transform.forward, size.z * scale.z);
		}
	}



	private void SetupDragLine(Vector3 center, Vector3 direction, float size)
	{
		areaType = DragAreaType.LINEAR;

		// The segment runs along the longest side and is centred on the box. Centre (0,0,0),
		// direction right and size 4 give pointA (2,0,0), pointB (-2,0,0) and lineSize 4.
		pointA = center + direction.normalized * size * 0.5f;
		pointB = center + direction.normalized * size * -0.5f;
		lineSize = Vector3.Distance (pointA, pointB);

		//setup line feedback
		if (showAllowedAreaFeedback) {
			if (allowedAreaFeedback != null) {
				// Destroying the earlier feedback stops repeated presses from stacking copies.
				Destroy (allowedAreaFeedback);
			}

			allowedAreaFeedback = VPDragMoveFocusAndCamera.CreateLineFeedbackGO (pointA, pointB, this.gameObject.transform, feedbackLineSize, "Default");
			// Created hidden; Down shows it and Up hides it.
			allowedAreaFeedback.SetActive (false);
		}

	
	}

	private void SetupDragPlane(Vector3 center, Vector3 dir1, float size1, Vector3 dir2, float size2)
	{
		areaType = DragAreaType.PLANE;

		// The normal is perpendicular to both in-plane axes, so the plane contains the box's two
		// largest sides.
		dragPlane = new Plane (Vector3.Cross (dir1, dir2).normalized, center);
		planDir1 = dir1;
		planDir2 = dir2;
		planSize1 = size1;
		planSize2 = size2;

		dragPlaneCenter = center;

		if (showAllowedAreaFeedback) {
			if (allowedAreaFeedback != null) {
				Destroy (allowedAreaFeedback);
			}

			allowedAreaFeedback = new GameObject ("FeedbackDragPlane");
			allowedAreaFeedback.transform.parent = this.gameObject.transform;
			allowedAreaFeedback.transform.localPosition = Vector3.zero;

			Vector3 A, B, C, D;
			// A, B, C and D go round the rectangle in order, so the four lines draw its outline.
			A = center - dir1 * size1 * 0.5f + dir2 * size2 * 0.5f;
			B = center + dir1 * size1 * 0.5f + dir2 * size2 * 0.5f;
			C = center + dir1 * size1 * 0.5f - dir2 * size2 * 0.5f;
			D = center - dir1 * size1 * 0.5f - dir2 * size2 * 0.5f;


			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (A, B, allowedAreaFeedback.transform, feedbackLineSize, "Default");
			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (B, C, allowedAreaFeedback.transform, feedbackLineSize, "Default");
			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (C, D, allowedAreaFeedback.transform, feedbackLineSize, "Default");
			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (D, A, allowedAreaFeedback.transform, feedbackLineSize, "Default");

			allowedAreaFeedback.SetActive (false);
		}
	}

	private void SetupDragVolume(Vector3 center, Vector3 dir1, float size1, Vector3 dir2, float size2, Vector3 dir3, float size3)
	{
		areaType = DragAreaType.VOLUME;

		volDir1 = dir1;
		volDir2 = dir2;
		volDir3 = dir3;
		volSize1 = size1;
		volSize2 = size2;
		volSize3 = size3;

		volCenter = center;

		if (showAllowedAreaFeedback) {
			if (allowedAreaFeedback != null) {
				Destroy (allowedAreaFeedback);
			}

			allowedAreaFeedback = new GameObject ("FeedbackDragPlane");
			allowedAreaFeedback.transform.parent = this.gameObject.transform;
			allowedAreaFeedback.transform.localPosition = Vector3.zero;

			//front square
			Vector3 A, B, C, D, E, F, G, H;
			// A–D form the face at +dir3 and E–H the face at -dir3. The last four lines join
			// matching corners.
			A = center - dir1 * size1 * 0.5f + dir2 * size2 * 0.5f + dir3 * size3 * 0.5f;
			B = center + dir1 * size1 * 0.5f + dir2 * size2 * 0.5f + dir3 * size3 * 0.5f;
			C = center + dir1 * size1 * 0.5f - dir2 * size2 * 0.5f + dir3 * size3 * 0.5f;
			D = center - dir1 * size1 * 0.5f - dir2 * size2 * 0.5f + dir3 * size3 * 0.5f;

			E = center - dir1 * size1 * 0.5f + dir2 * size2 * 0.5f - dir3 * size3 * 0.5f;
			F = center + dir1 * size1 * 0.5f + dir2 * size2 * 0.5f - dir3 * size3 * 0.5f;
			G = center + dir1 * size1 * 0.5f - dir2 * size2 * 0.5f - dir3 * size3 * 0.5f;
			H = center - dir1 * size1 * 0.5f - dir2 * size2 * 0.5f - dir3 * size3 * 0.5f;

			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (A, B, allowedAreaFeedback.transform, feedbackLineSize, "Default");
			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (B, C, allowedAreaFeedback.transform, feedbackLineSize, "Default");
			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (C, D, allowedAreaFeedback.transform, feedbackLineSize, "Default");
			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (D, A, allowedAreaFeedback.transform, feedbackLineSize, "Default");

			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (E, F, allowedAreaFeedback.transform, feedbackLineSize, "Default");
			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (F, G, allowedAreaFeedback.transform, feedbackLineSize, "Default");
			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (G, H, allowedAreaFeedback.transform, feedbackLineSize, "Default");
			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (H, E, allowedAreaFeedback.transform, feedbackLineSize, "Default");

			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (A, E, allowedAreaFeedback.transform, feedbackLineSize, "Default");
			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (B, F, allowedAreaFeedback.transform, feedbackLineSize, "Default");
			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (C, G, allowedAreaFeedback.transform, feedbackLineSize, "Default");
			VPDragMoveFocusAndCamera.CreateLineFeedbackGO (D, H, allowedAreaFeedback.transform, feedbackLineSize, "Default");

			allowedAreaFeedback.SetActive (false);

		}

	}



	private void Up(Ray pos, int button, string axis)
	{
		// Clearing the hand target and stopping the coroutine ends any fly-in, so later drags move
		// the object freely.
		holdingPosition = null;
		deviceHoldingMe = null;
		StopCoroutine ("GoToHolderPosition");

		// Laser state is restored only in VR outside gearVR, and only for grip releases.
		if (InterfaceInitializer.inVR && !InterfaceInitializer.gearVR) {
			if (button == (int)SingleInteractionManager.InputButtons.LGRIP || button == (int)SingleInteractionManager.InputButtons.RGRIP) {
				VRInputManager.instance.ShowLaserShootingFeedback (button == (int)SingleInteractionManager.InputButtons.RGRIP, false);
				VRInputManager.instance.ShowLaser (button == (int)SingleInteractionManager.InputButtons.RGRIP, true);
			}
		}

		pressed = false;
		if (pressedFeedback != null) {
			pressedFeedback.SetActive (false);
		}

		if (allowedAreaFeedback != null) {
			allowedAreaFeedback.SetActive (false);
		}
	}



	/// <summary>
	/// Moves the object from where it was at press time to the hand over timeToSnapToHoldingPos,
	/// pulsing the controller each frame, then snaps it exactly. With 0.5 s and a 0.1 s frame,
	/// timeToArrive drops to 0.4 and perc is 0.2, so the object covers a fifth of the way.
	/// </summary>
	IEnumerator  GoToHolderPosition()
	{
		Vector3 initPos = this.transform.position;
		Quaternion initRot = this.transform.rotation;

		// The first move happens on the frame after the start. On the last frame perc can pass 1,
		// and SnapToHolderPosition then sets the exact pose.
		while (timeToArrive > 0.0f) {
			yield return null;

			timeToArrive -= Time.deltaTime;

			float perc = (timeToSnapToHoldingPos - timeToArrive) / timeToSnapToHoldingPos;

			this.transform.rotation = Quaternion.Lerp (initRot, holdingPosition.rotation, perc);
			this.transform.position = initPos + (holdingPosition.position - initPos) * perc;

			if (deviceHoldingMe != null) {
				deviceHoldingMe.TriggerHapticPulse (500, Valve.VR.EVRButtonId.k_EButton_Axis0);
			}
		}

		SnapToHolderPosition ();
	}

	private void SnapToHolderPosition()
	{
		// holdingPosition is null after Up, so a late call leaves the object where it is.
		if (holdingPosition != null) {
			this.transform.rotation = holdingPosition.rotation;
			this.transform.position = holdingPosition.position;
		}
	}


	/// <summary>
	/// Turns the ray into a target point for the current area type, shifts by clickDelta, clamps
	/// the result into the area and moves the object.
	/// </summary>
	private void Drag(Ray pos, Vector2 delta, int button, string axis)
	{
		if (holdingPosition != null) {//won't update position until we snapped to holding position
			// Once the fly-in time has run out, every drag re-snaps the object to the hand, so it
			// follows the hand while held.
			if (timeToArrive <= 0.0f) {
				SnapToHolderPosition ();
			}
			return;
		}


		MainCameraManager.LockCameraABit ();




		Vector3 diff = Vector3.zero;
		Vector3 interPoint = Vector3.zero;

		lastRay = pos;

		//calculate the ray
		if(areaType == DragAreaType.VOLUME || areaType == DragAreaType.NONE){
			// Depth here comes from rayDistance, not from any surface the ray hits.
			interPoint = pos.GetPoint(rayDistance);
		}else if(areaType == DragAreaType.LINEAR){
			Vector3 dontCare;
			// LINEAR takes one of the two closest points between the ray and the line through
			// pointA and pointB; the other is discarded.
			Math3D.ClosestPointsOnTwoLines (out interPoint, out dontCare, pos.origin, pos.direction, pointA, (pointB - pointA).normalized);
		}else if(areaType == DragAreaType.PLANE){
			Math3D.LinePlaneIntersection (out interPoint, pos.origin, pos.direction, dragPlane.normal, dragPlaneCenter);
		}

		// Puts the grabbed point, not the pivot, onto interPoint. With clickDelta (0.2,0,0) and
		// interPoint (1,0,5), an object at (0,0,5) gets diff (0.8,0,0).
		diff = interPoint - (this.transform.position + clickDelta);

		//apply ray and limit areas
		Vector3 newPos = this.transform.position + diff;
		//restrained area
		if (areaType == DragAreaType.LINEAR) {
			// Projected onto the segment's line first, then limited around the segment's midpoint.
			newPos = Math3D.ProjectQintoAB (newPos, pointA, pointB);

			newPos = VPDragMoveFocusAndCamera.LimitTargetToLineSegment (newPos, (pointA + pointB) * 0.5f, (pointB - pointA).normalized, lineSize, false);
		} else if (areaType == DragAreaType.PLANE) {
			//plane
			newPos = Math3D.ProjectPointOnPlane (dragPlane.normal, dragPlaneCenter, newPos);

			// Each in-plane axis is limited in turn around the plane centre.
			newPos = VPDragMoveFocusAndCamera.LimitTargetToLineSegment (newPos, dragPlaneCenter, planDir1, planSize1, false);
			newPos = VPDragMoveFocusAndCamera.LimitTargetToLineSegment (newPos, dragPlaneCenter, planDir2, planSize2, false);
		} else if (areaType == DragAreaType.VOLUME) {
			//volume

			newPos = VPDragMoveFocusAndCamera.LimitTargetToLineSegment (newPos, volCenter, volDir1, volSize1, false);
			newPos = VPDragMoveFocusAndCamera.LimitTargetToLineSegment (newPos, volCenter, volDir2, volSize2, false);
			newPos = VPDragMoveFocusAndCamera.LimitTargetToLineSegment (newPos, volCenter, volDir3, volSize3, false);
		}
		this.transform.position = newPos;



		if (useClickDelta) {
			// Recomputed after clamping. If the object is stopped at x=2 while the ray point is at
			// 3, clickDelta becomes 1, so moving the ray back to 2.5 moves the object to 1.5 at
			// once.
			clickDelta = interPoint - this.transform.position;
		}
	}

	/// <summary>
	/// While pressed, the summed y drag of both VR hands pushes or pulls rayDistance for VOLUME and
	/// NONE. The object reaches the new depth only on the next Drag.
	/// </summary>
	private void Update()
	{
		if (pressed) {
			MainCameraManager.LockCameraABit ();
		}


		if (pressed) {
			if(areaType == DragAreaType.VOLUME || areaType == DragAreaType.NONE){
					
				Vector2 fullAmount = VRInputManager.instance.leftHandDrag + VRInputManager.instance.rightHandDrag;

				rayDistance += fullAmount.y;
				rayDistance = Mathf.Clamp (rayDistance, minRayDist, maxRayDist);
			}
		}

	}

	/// <summary>
	/// Each unit of perc moves rayDistance by half the allowed range: with 0.5–17.5, perc 0.1 adds
	/// 0.85. Drag is then replayed with lastRay so the object moves without a pointer event.
	/// </summary>
	private void Spread(float perc, string axis)
	{
		if (pressed) {
			if(areaType == DragAreaType.VOLUME || areaType == DragAreaType.NONE){
				rayDistance += perc * (maxRayDist-minRayDist) * 0.5f;
				rayDistance = Mathf.Clamp (rayDistance, minRayDist, maxRayDist);
				Drag (lastRay, Vector2.zero, 0, "DraggerUpdateFix");
			}
		}
	}
}

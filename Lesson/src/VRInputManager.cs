/*
 * Reads two SteamVR controllers every frame and turns each trigger into press-down, held and
 * release states, which it passes to InputManager.DealWithGenericInputRay along with a ray from
 * the controller's position along its forward direction. The two pressed flags lock each other
 * out, so while one hand holds its trigger the other hand's trigger input is not processed.
 * Trigger changes also toggle laser renderers through ShowLaser. Awake caches the controller
 * transforms and "Holder" children that GetVRHoldingPosition returns.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine.UI;
using MaterialUI;

public class VRInputManager : MonoBehaviour
{
	public bool vrLeftPressed = false;
	public bool vrLeftAppBtnPressed = false;
	public bool vrRightPressed = false;
	public bool vrRightAppBtnPressed = false;

	/// <summary>
	/// Set in Awake to the most recent instance that woke, so other scripts can reach the manager
	/// through it.
	/// </summary>
	public static VRInputManager instance;

	public SteamVR_TrackedObject leftController;
	public Transform leftCTransform;
	public Transform leftHolderTransform;
	public SteamVR_Controller.Device leftDevice;

	public SteamVR_TrackedObject rightController;
	public Transform rightCTransform;
	public Transform rightHolderTransform;
	public SteamVR_Controller.Device rightDevice;

	public Text leftTrigger;
	public Text leftUp;
	public Text leftDown;
	public Text leftRight;
	public Text leftLeft;
	public Text leftTouch;
	public Text leftAppBtn;
	public Text leftSwipeText;
	public Text rightTrigger;
	public Text rightUp;
	public Text rightDown;
	public Text rightRight;
	public Text rightLeft;
	public Text rightTouch;
	public Text rightAppBtn;
	public Text rightSwipeText;

	public GameObject subtitleGO;
	public Text subtitle;

	public GameObject leftShootLaserFeedback;
	public GameObject rightShootLaserFeedback;

	/// <summary>
	/// Filled lazily by ShowLaser with renderers named "Sphere" or "Cube" the first time any are
	/// found, and never refreshed after that.
	/// </summary>
	List<Renderer> leftLaserObjs;
	List<Renderer> rightLaserObjs;

	int leftIndex = -1;
	int rightIndex = -1;

	Collider clickedDownTargetVRLeft;
	Collider clickedDownTargetVRRight;

	public Vector2 leftHandDrag = Vector2.zero;
	public Vector2 rightHandDrag = Vector2.zero;

	/// <summary>
	/// CheckSwipe accepts a swipe only within 30 degrees of an axis, longer than 0.2 trackpad units
	/// and faster than 2 units per second.
	/// </summary>
	const float swipeAngleRange = 30f; //degrees
	const float swipeMinDist = 0.2f;
	const float swipeMinVelocity = 2f;

	void Awake ()
	{
		instance = this;

		// The search includes inactive descendants; if several are named "Holder" the last one is
		// kept, and if none is, the holder stays null.
		leftCTransform = leftController.gameObject.transform;
		foreach (Transform t in leftController.GetComponentsInChildren<Transform>(true))
			if (t.gameObject.name == "Holder") leftHolderTransform = t;

		rightCTransform = rightController.gameObject.transform;
		foreach (Transform t in rightController.GetComponentsInChildren<Transform>(true))
			if (t.gameObject.name == "Holder") rightHolderTransform = t;

		leftLaserObjs = new List<Renderer> ();
		rightLaserObjs = new List<Renderer> ();
	}

	void RefreshIndex()
	{
		leftIndex = (int)leftController.index;
		rightIndex = (int)rightController.index;
	}
		
	void Update()
	{
		RefreshIndex ();
		// A negative index leaves the previous frame's device in place, so leftDevice stays null
		// until a valid index has been seen.
		if (leftIndex >= 0) 
			leftDevice = SteamVR_Controller.Input (leftIndex);
		if (leftDevice != null) {
			var down = leftDevice.GetPressDown (Valve.VR.EVRButtonId.k_EButton_Axis1);
			var up = leftDevice.GetPressUp (Valve.VR.EVRButtonId.k_EButton_Axis1);

			// prioritize right hand
			if (!vrRightPressed) {
				// Pressing the trigger disables the laser renderers and releasing it re-enables
				// them, while the ray is sent on every frame that the other hand isn't holding its
				// trigger.
				if (down) {
					vrLeftPressed = true;
					ShowLaser (true, false);
				}
				if (up) {
					vrLeftPressed = false;
					ShowLaser (true, true);
				}

				InputManager.DealWithGenericInputRay ("VRLeft", down, vrLeftPressed, up, new Ray (leftCTransform.position, leftCTransform.forward), 5);
			}
			vrLeftAppBtnPressed = leftDevice.GetPress (Valve.VR.EVRButtonId.k_EButton_ApplicationMenu);
		}

		if (rightIndex >= 0) 
			rightDevice = SteamVR_Controller.Input (rightIndex);
		if (rightDevice != null) {
			var down = rightDevice.GetPressDown (Valve.VR.EVRButtonId.k_EButton_Axis1);
			var up = rightDevice.GetPressUp (Valve.VR.EVRButtonId.k_EButton_Axis1);

            if (!vrLeftPressed)

            {
				if (down) {
					vrRightPressed = true;
					ShowLaser (false, false);
				}
				if (up) {
					vrRightPressed = false;
					ShowLaser (false, true); 
				}

				InputManager.DealWithGenericInputRay ("VRRight", down, vrRightPressed, up, new Ray (rightCTransform.position, rightCTransform.forward), 3);
			}
			vrRightAppBtnPressed = rightDevice.GetPress (Valve.VR.EVRButtonId.k_EButton_ApplicationMenu);
		}
	}

	/// <summary>
	/// Touch-down records the start point and time, later touching frames update the end point, and
	/// touch-up flags the swipe so that it is evaluated in the same call.
	/// </summary>
	void CheckSwipe(SteamVR_Controller.Device device, SwipeVariables swipe, Text swipeText)
	{
		if (device.GetTouchDown (Valve.VR.EVRButtonId.k_EButton_Axis0)) {
			swipe.trackingSwipe = true;
			swipe.swipeStartPos = device.GetAxis (Valve.VR.EVRButtonId.k_EButton_Axis0);
			swipe.swipeStartTime = Time.time;
		} else if (device.GetTouchUp (Valve.VR.EVRButtonId.k_EButton_Axis0)) {
			swipe.trackingSwipe = false;
			swipe.checkSwipe = true;
		} else if (swipe.trackingSwipe) {
			swipe.swipeEndPos = device.GetAxis (Valve.VR.EVRButtonId.k_EButton_Axis0); 
		}

		if (swipe.checkSwipe) {
			swipe.checkSwipe = false;
			// For example, a start of (-0.4, 0) and an end of (0.4, 0.1) over 0.2 s give a length
			// of about 0.81 and a speed of about 4.0, so both limits pass.
			var deltaTime = Time.time - swipe.swipeStartTime;
			var swipeVector = swipe.swipeEndPos - swipe.swipeStartPos;
			var velocity = swipeVector.magnitude / deltaTime;
			if (velocity > swipeMinVelocity && swipeVector.magnitude > swipeMinDist) {
				
				swipeVector.Normalize ();
				var dot = Vector2.Dot (swipeVector, Vector2.right);
				// Acos of the dot product with a unit axis gives the angle to that axis; the
				// example above is about 7 degrees from right, so it logs a right swipe. A
				// 45-degree diagonal fails both axis tests and logs nothing.
				dot = Mathf.Acos (dot) * Mathf.Rad2Deg;

				if (dot < swipeAngleRange)
					Debug.Log ("Swiped right");
				else if ((180f - dot) < swipeAngleRange)
					Debug.Log ("Swiped left");
				else {
					dot = Vector2.Dot (swipeVector, Vector2.up);
					dot = Mathf.Acos (dot) * Mathf.Rad2Deg;

					if (dot < swipeAngleRange)
						Debug.Log ("Swiped up");
					else if ((180f - dot) < swipeAngleRange)
						Debug.Log ("Swiped down");
				}

			}
		}
	}


	public void ShowLaserShootingFeedback(bool rightHand, bool active)
	{
		if (rightHand) {
			// The feedback object is moved under the controller's "Sphere" child once. If several
			// match, it ends under the last one, and until any exists the call returns without
			// changing visibility.
			if (rightShootLaserFeedback.transform.parent.gameObject.name != "Sphere") {
				foreach (Transform t in rightCTransform.gameObject.GetComponentsInChildren<Transform>(true)) {
					if (t.gameObject.name == "Sphere") {
						rightShootLaserFeedback.transform.parent = t;
						rightShootLaserFeedback.transform.localPosition = Vector3.zero;
						rightShootLaserFeedback.transform.localRotation = Quaternion.identity;
					}
				}
				if (rightShootLaserFeedback.transform.parent.gameObject.name != "Sphere") {
					return; // Bug fix; may not have loaded controller object in yet
				}
			}
			rightShootLaserFeedback.SetActive (active);
		} else {
			if (leftShootLaserFeedback.transform.parent.gameObject.name != "Sphere") {
				foreach (Transform t in leftCTransform.gameObject.GetComponentsInChildren<Transform>(true)) {
					if (t.gameObject.name == "Sphere") {
						leftShootLaserFeedback.transform.parent = t;
						leftShootLaserFeedback.transform.localPosition = Vector3.zero;
						leftShootLaserFeedback.transform.localRotation = Quaternion.identity;
					}
				}
				if (leftShootLaserFeedback.transform.parent.gameObject.name != "Sphere") {
					return; // Bug fix; may not have loaded controller object in yet
				}
			}
			leftShootLaserFeedback.SetActive (active);
		}
	}

	public void ShowLaser(bool rightHand, bool active)
	{
		if (rightHand) {
			// An empty list marks that nothing has been found yet, so the search repeats on every
			// call until the controller model has matching renderers.
			if (rightLaserObjs.Count == 0) {
				foreach (Renderer r in rightCTransform.gameObject.GetComponentsInChildren<Renderer>(true)) {
					if (r.gameObject.name == "Sphere" || r.gameObject.name == "Cube") {
						rightLaserObjs.Add (r);
					}
				}
				if (rightLaserObjs.Count == 0) {
					return; // Bug fix; may not have loaded controller object in yet
				}
			}

			foreach (var obj in rightLaserObjs) {
				obj.enabled = active;
			}
		} else {
			if (leftLaserObjs.Count == 0) {
				foreach (Renderer r in leftCTransform.gameObject.GetComponentsInChildren<Renderer>(true)) {
					if (r.gameObject.name == "Sphere" || r.gameObject.name == "Cube") {
						leftLaserObjs.Add (r);
					}
				}
				if (leftLaserObjs.Count == 0) {
					return; // Bug fix; may not have loaded controller object in yet
				}
			}

			foreach (var obj in leftLaserObjs) {
				obj.enabled = active;
			}
		}
	}

	public Transform GetVRHoldingPosition(bool rightHand)
	{
		return rightHand ? rightHolderTransform : leftHolderTransform;
	}
}
/// <summary>
/// Holds one hand's trackpad state for CheckSwipe, and must persist across frames for a swipe to
/// span from touch-down to touch-up.
/// </summary>
public class SwipeVariables
{
	public bool trackingSwipe = false;
	public bool checkSwipe = false;
	public Vector2 swipeStartPos;
	public Vector2 swipeEndPos;
	public float swipeStartTime;
}

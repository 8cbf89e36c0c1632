/*
 * Turns controller or mouse input into a pointing ray each frame and passes it to InputManager
 * with a press phase and a button ID. When either hand transform is active in the hierarchy, the
 * ray comes from that hand, with the right hand preferred. In that case the index trigger sets the
 * phase, and touchpad rotation and d-pad presses are also forwarded. Otherwise the ray comes from
 * the raycaster transform and mouse button 0 sets the phase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class GearVRInputManager : MonoBehaviour {

	/// <summary>
	/// Previous touchpad point of the current swipe; any point within 0.3 of center counts as no
	/// previous point.
	/// </summary>
	private Vector2 lastTouchPos = Vector2.zero;

	/// <summary>
	/// Sum of absolute angle steps, in degrees, since the current swipe began; it resets whenever
	/// tracking resets.
	/// </summary>
	float accumulated = 0f;

	public Transform raycaster;
    public Transform rightHandTransform;
    public Transform leftHandTransform;
    public Camera UIRaycastCamera;

	private OVRInputModule ovrInput;

	void Awake(){

		InputManager.SetIgnoreMouseInput(true);

		ovrInput = this.GetComponentInChildren<OVRInputModule>();
		
	}


	void Update() {
        Ray r = new Ray(this.raycaster.position, this.raycaster.forward);
        //decide on which hand to use to raycast
        if (this.rightHandTransform.gameObject.activeInHierarchy || this.leftHandTransform.gameObject.activeInHierarchy)
        {
            if (this.rightHandTransform.gameObject.activeInHierarchy)
            {
                r = new Ray(this.rightHandTransform.position, this.rightHandTransform.forward);
            }
            else if (this.leftHandTransform.gameObject.activeInHierarchy)
            {
                r = new Ray(this.leftHandTransform.position, this.leftHandTransform.forward);
            }

            // The three bools mark down, held and up in that order. Down wins over up, and up over
            // held; with nothing pressed the button ID is -1.
            if (OVRInput.GetDown(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.Active))
            {
                InputManager.DealWithGenericInputRay("GearVR", true, false, false, r, (int)InputManager.ButtonMapping.vrMainTrigger);
            }
            else if (OVRInput.GetUp(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.Active))
            {
                InputManager.DealWithGenericInputRay("GearVR", false, false, true, r, (int)InputManager.ButtonMapping.vrMainTrigger);
            }
            else if (OVRInput.Get(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.Active))
            {
                InputManager.DealWithGenericInputRay("GearVR", false, true, false, r, (int)InputManager.ButtonMapping.vrMainTrigger);
            }
            else
            {
                InputManager.DealWithGenericInputRay("GearVR", false, false, false, r, -1);
            }

            FingerRotationOnTrackpadUpdate();

            DpadUpdate();

            //hack to make ovrinput work
            if (!this.ovrInput.activated)
            {
                this.ovrInput.Process();
            }

            
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                InputManager.DealWithGenericInputRay("GearVR", true, false, false, r, (int)InputManager.ButtonMapping.leftClickOrSingleTouch);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                InputManager.DealWithGenericInputRay("GearVR", false, false, true, r, (int)InputManager.ButtonMapping.leftClickOrSingleTouch);
            }
            else if (Input.GetMouseButton(0))
            {
                InputManager.DealWithGenericInputRay("GearVR", false, true, false, r, (int)InputManager.ButtonMapping.leftClickOrSingleTouch);
            }
            else
            {
                InputManager.DealWithGenericInputRay("GearVR", false, false, false, r, -1);
            }
        }

	}

	/// <summary>
	/// Aims the canvas at the UI raycast camera. If the canvas has a GraphicRaycaster, it is
	/// replaced by an OVRRaycaster that copies its settings; otherwise only the camera changes.
	/// </summary>
	public void AdaptCanvasToGearVR(Canvas canvas){
		canvas.worldCamera = UIRaycastCamera;
		
		GraphicRaycaster standardRC = canvas.gameObject.GetComponent<GraphicRaycaster> ();
		
		if (standardRC != null) {
			standardRC.enabled = false;

			OVRRaycaster vrRc = canvas.gameObject.AddComponent<OVRRaycaster> ();

			vrRc.ignoreReversedGraphics = standardRC.ignoreReversedGraphics;
			vrRc.blockingObjects = standardRC.blockingObjects;
			vrRc.blockingObjects = standardRC.blockingObjects;

			Destroy(standardRC);
		}
	}
	
	/// <summary>
	/// Tracks circular finger motion while the touchpad is touched but not clicked. A point within
	/// 0.3 of center resets tracking, the first point outside starts a swipe, and later points are
	/// compared with the previous one.
	/// </summary>
	private void FingerRotationOnTrackpadUpdate(){

		if (OVRInput.Get(OVRInput.Touch.PrimaryTouchpad, OVRInput.Controller.Active) &&
			!OVRInput.Get(OVRInput.Button.PrimaryTouchpad, OVRInput.Controller.Active)) {

			//the position of the touch cursor
			Vector2 touchPos = OVRInput.Get (OVRInput.Axis2D.PrimaryTouchpad, OVRInput.Controller.Active);

            if (touchPos.magnitude < 0.3f)
            {
                this.lastTouchPos = Vector2.zero;
                this.accumulated = 0f;
            }
            else if (this.lastTouchPos.magnitude < 0.3f)
            {
                this.lastTouchPos = touchPos;
                this.accumulated = 0f;
            }
            else
            {
                // Converts the unsigned 0–180 angle to 0–360 by flipping points with y>0, so
                // (0,-1) gives 90 and (0,1) gives 270.
                float twoDAngle = Vector2.Angle(touchPos, Vector2.right);
                if (touchPos.y > 0f)
                {
                    twoDAngle = 360 - twoDAngle;
                }

                float twoDAngle2 = Vector2.Angle(this.lastTouchPos, Vector2.right);
                if (this.lastTouchPos.y > 0f)
                {
                    twoDAngle2 = 360 - twoDAngle2;
                }

                float diffAngle = Vector2.Angle(this.lastTouchPos, touchPos);


                // The step is negative when the current angle is below the previous one.
                if (twoDAngle < twoDAngle2)
                {
                    diffAngle *= -1;
                }

                this.accumulated += Mathf.Abs(diffAngle);

                // For example, (1,0) then (0,-1) gives angles 0 and 90, a +90 step, and 90 > 15
                // forwards it. Steps are only sent once the swipe's total passes 15.
                if (accumulated > 15)
                {
                    InputManager.DealWithControllerRotation(diffAngle, "GearVRController");
                }

                this.lastTouchPos = touchPos;
            }

		} else {
			this.lastTouchPos = Vector2.zero;
			this.accumulated = 0f;
		}
    }

    /// <summary>
    /// Fires every frame while the touchpad is clicked. Each direction needs more than 0.3 along
    /// its axis and less than 0.7 across it, checked up, down, left, right: (0.5,0.5) fires up, and
    /// (0.8,0.8) fires nothing.
    /// </summary>
    private void DpadUpdate()
    {

        if (OVRInput.Get(OVRInput.Button.PrimaryTouchpad, OVRInput.Controller.Active))
        {

            //the position of the touch cursor
            Vector2 touchPos = OVRInput.Get(OVRInput.Axis2D.PrimaryTouchpad, OVRInput.Controller.Active);

            if (touchPos.y > 0.3f && touchPos.x > -0.7f && touchPos.x < 0.7f)
            {
                InputManager.DealWithDpadUp(touchPos, "GearVRController");
            }
            else if (touchPos.y < -0.3f && touchPos.x > -0.7f && touchPos.x < 0.7f)
            {
                InputManager.DealWithDpadDown(touchPos, "GearVRController");
            }
            else if (touchPos.x < -0.3f && touchPos.y > -0.7f && touchPos.y < 0.7f)
            {
                InputManager.DealWithDpadLeft(touchPos, "GearVRController");
            }
            else if (touchPos.x > 0.3f && touchPos.y > -0.7f && touchPos.y < 0.7f)
            {
                InputManager.DealWithDpadRight(touchPos, "GearVRController");
            }

        }
    }
}

/*
 * Rotates this object around centerOfRotation whenever InputManager reports a drag on its
 * collider. With useCameraAxis, horizontal drag turns it about the camera holder's up axis and
 * vertical drag about its right axis, with no limits. Otherwise both drag components add up to
 * turn it about alternativeAxis, in world or local space. The angle from the forward direction
 * captured at Start or OnEnable is then held between minimumRotation and maximumRotation.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;



/// <summary>
/// Very simple class to rotate around centerPos (or self if empty) 
/// a 3D object when it is clicked and dragged
/// 
/// </summary>


public class GORotateWhenDragged : MonoBehaviour
{
	

	public Collider myCollider;

	[Header("Limits")]
	public float minimumRotation = 0.0f;
	[Header("Limits")]
	public float maximumRotation;
	/// <summary>
	/// Reference forward direction that the limits are measured against; recaptured on each
	/// OnEnable.
	/// </summary>
	private Vector3 origDirection;

	/// <value>The rotation horizontal sensitivity.</value>
	[Header("Sensivity")]
	public float horizontalSensitivity = 360.0f;
	/// <value>The rotation vertical sensitivity.</value>
	public float verticalSensitivity = 360.0f;

	public bool useCameraAxis = true;
	public Vector3 alternativeAxis = Vector3.up;

	public GameObject centerOfRotation;


	public bool globalRayCasting = false;


	public bool restartOnEnable = false;

	public bool isLocal = false;

	private bool initialized = false;
	/// <summary>
	/// Rotation restored by OnEnable when restartOnEnable is set. initialized keeps the restore
	/// from running before Start has stored it.
	/// </summary>
	private Quaternion startRot;

	void Start () {
		if (centerOfRotation == null) {
			centerOfRotation = this.gameObject;
		}

		origDirection = this.transform.forward;

		startRot = this.transform.rotation;
		initialized = true;


		if (myCollider == null) {
			myCollider = this.gameObject.GetComponent<Collider> ();
		}

		if (myCollider != null) {
			InputManager.RegisterClickInputListener (myCollider, null, null, null, WasDragged);
		} else {
			Debug.LogError ("GORotateWhenDragged cannot find the collider");
		}

	}

	void OnEnable()
	{
		if (initialized) {
			if (restartOnEnable) {
				this.transform.rotation = startRot;
			}
		}
		// Recaptured after any reset, so the limits apply relative to the orientation at enable
		// time.
		origDirection = this.transform.forward;
	}

	/// <summary>
	/// Method to be called when the object is dragged.
	/// Calculates the drag with base on the mouse/hand movement since the last call.
	/// </summary>


	public void WasDragged(Ray ray, Vector2 delta, int button, string axis)
	{
		if (useCameraAxis) {
			// Sensitivity maps drag to degrees: a delta.x of 0.1 at 360 turns the object 36
			// degrees.
			transform.RotateAround (centerOfRotation.transform.position, -MainCameraManager.camHolderTransform.up, delta.x * horizontalSensitivity);
			transform.RotateAround (centerOfRotation.transform.position, MainCameraManager.camHolderTransform.right, delta.y * verticalSensitivity);

		} else {
			if (!isLocal) {
				transform.RotateAround (centerOfRotation.transform.position, alternativeAxis, (delta.x + delta.y) * horizontalSensitivity);
			} else {
				transform.RotateAround (centerOfRotation.transform.position, transform.TransformDirection(alternativeAxis), (delta.x + delta.y) * horizontalSensitivity);
			}


			// The angle is made negative when right is more than 90 degrees from origDirection, so
			// the limits can span both sides of the start direction.
			float angle = Vector3.Angle (this.transform.forward, origDirection);

			if (Vector3.Angle (this.transform.right, origDirection) > 90) {
				angle = -angle;
			}

			//limit rotation
			if (angle < minimumRotation) {
				// On overshoot, the object is faced back along origDirection and then turned by
				// the negated limit about the same axis.
				this.transform.LookAt (this.transform.position + origDirection, this.transform.up);
				if (!isLocal) {
					transform.RotateAround (centerOfRotation.transform.position, alternativeAxis, -minimumRotation);
				} else {
					transform.RotateAround (centerOfRotation.transform.position, transform.TransformDirection(alternativeAxis), -minimumRotation);
				}
			} else if (angle > maximumRotation) {
				this.transform.LookAt (this.transform.position + origDirection, this.transform.up);
				if (!isLocal) {
					transform.RotateAround (centerOfRotation.transform.position, alternativeAxis, -maximumRotation);
				} else {
					transform.RotateAround (centerOfRotation.transform.position, transform.TransformDirection(alternativeAxis), -maximumRotation);
				}
			}

		}
	}




}

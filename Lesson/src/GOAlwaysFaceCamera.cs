using UnityEngine;

/// <summary>
/// Makes the attached Gameobject always face the camera.
/// </summary>
public class GOAlwaysFaceCamera : MonoBehaviour {

	/// Reference to the main camera
    Transform mainCamera;                                           
	/// If the rotation should be locked to Y axis
    public bool lockY = false;                                      
	/// If whether the camera `up` vector should be used instead of the world `up` vector
    public bool useCamraUp = false;                                
		/// The offsets to be applied in the rotation
    public Vector3 offsets = Vector3.zero;							

	void Start() {
        // Requires MainCameraManager.mainCam to be assigned before this Start runs.
        mainCamera = MainCameraManager.mainCam.transform;
		
	}

	/// <summary>
	/// Runs in LateUpdate so the camera's movement in this frame is already applied.
	/// </summary>
	void LateUpdate() {
        if (lockY == false)
        {
            if (useCamraUp == true)
            {
                transform.LookAt(mainCamera, mainCamera.up);
            }
            else
            {
                transform.LookAt(mainCamera, Vector3.up);
            }
        }
        else
        {
            // Removing the camera's component along the object's up axis leaves a target level
            // with the object, so the object turns only about its own up.
            Vector3 t = Math3D.ProjectQintoAB(mainCamera.position, transform.position, transform.position + transform.up);
            Vector3 tvec = t - transform.position;
            transform.LookAt((mainCamera.position - tvec), transform.up);
        }

        // Offsets are reapplied every frame after LookAt, as extra degrees about the freshly aimed
        // local axes, in X, Y, Z order.
        if (offsets.x != 0)
        {
            transform.RotateAround(transform.position, transform.right, offsets.x);
        }

        if (offsets.y != 0)
        {
            transform.RotateAround(transform.position, transform.up, offsets.y);
        }

        if (offsets.z != 0)
        {
            transform.RotateAround(transform.position, transform.forward, offsets.z);
        }
		
	}
		
}

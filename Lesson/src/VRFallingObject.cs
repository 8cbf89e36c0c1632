/*
 * Each frame, moves the camera holder to this object and keeps the viewpoint's focus at the same
 * offset from the holder. On hitting the ground collider, it selects the configured step and
 * destroys itself.
 */
using UnityEngine;

public class VRFallingObject : MonoBehaviour {

	public Viewpoint viewpoint;
	private Transform cameraParent;

	public Collider groundCollider;
	public string stepAfterCollision = string.Empty;

	void Start(){
		cameraParent = MainCameraManager.camHolderTransform;
	}

	void Update(){
		Vector3 diff = this.viewpoint.cameraFocus.position - this.cameraParent.position;

		this.cameraParent.position = this.transform.position;
		this.viewpoint.cameraFocus.position = diff + this.cameraParent.position;
	}

	public void OnCollisionEnter(Collision collision){

		Debug.Log("Collided with " + collision.gameObject);
		if(collision.gameObject == this.groundCollider.gameObject){
			SceneSetupManager.SelectStepByID(stepAfterCollision);
			Destroy(this.gameObject);
		}
	}

}

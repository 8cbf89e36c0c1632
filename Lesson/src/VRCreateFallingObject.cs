/*
 * On each enable, clones the template under the template's parent, copying its position, rotation
 * and scale, and activates the clone. On disable, it destroys the clone if the clone still exists.
 */
using UnityEngine;

public class VRCreateFallingObject : MonoBehaviour {

	public GameObject fallingObject;
	private GameObject falling;

	void OnEnable(){
		falling = Instantiate<GameObject>(fallingObject);
		falling.gameObject.transform.parent = this.fallingObject.transform.parent;
		falling.gameObject.transform.position = this.fallingObject.transform.position;
		falling.gameObject.transform.rotation = this.fallingObject.transform.rotation;
		falling.gameObject.transform.localScale = this.fallingObject.transform.localScale;
		falling.SetActive(true);
	}

	void OnDisable(){
		if(falling != null){
			Destroy(falling);
		}
	}
}

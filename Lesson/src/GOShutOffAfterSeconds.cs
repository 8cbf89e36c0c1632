using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GOShutOffAfterSeconds : MonoBehaviour {
    
	/// The ammount of seconds to wait before shutting off
	public float waitTime = 1.0f;

	/// Whether it should also destroy the game object itself
	public bool alsoDestroySelf = false;


	void OnEnable () {
		// Deactivating stops the coroutine, so each enable restarts the full wait.
		StartCoroutine (Shutoff ());
	}

	/// Waits for seconds to shut off itself
	IEnumerator Shutoff ()
	{
		yield return new WaitForSeconds (waitTime);
		gameObject.SetActive (false);
		if (alsoDestroySelf) {
			// Still runs after SetActive(false) because the coroutine continues until it ends.
			GameObject.Destroy (gameObject);
		}

	}
}

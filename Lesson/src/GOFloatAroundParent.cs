using UnityEngine;

public class GOFloatAroundParent : MonoBehaviour {

	/// The maximum distance it should go from the original local position
	public float maxDist = 0.1f;

	/// The time it should take to move to the new position
	public float timeToReach = 0.05f;

	//The idealPosition
    private Vector3 idealPos = Vector3.zero;                        
	
	//The current velocity
    private Vector3 currVelocity = Vector3.zero;                    

	void Update () {
		//Checks if the item has already reached the position
		if(Vector3.Distance(transform.localPosition, idealPos) < maxDist*0.05f){
			idealPos = new Vector3(UnityEngine.Random.Range(-maxDist*0.5f, maxDist*0.5f), UnityEngine.Random.Range(-maxDist*0.5f, maxDist*0.5f), UnityEngine.Random.Range(-maxDist*0.5f, maxDist*0.5f));
			// The frame that picks a target does not move.
			return;
		}

		transform.localPosition = Vector3.SmoothDamp(transform.localPosition, idealPos, ref currVelocity, timeToReach);
	}

}

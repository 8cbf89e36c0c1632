/*
 * Limits the target camera's viewport to the right-hand part of the screen, starting at the
 * fraction that ContentMenu reports, and changes it only when that fraction changes.
 */
using UnityEngine;

public class MCamViewportControl : UnityEngine.MonoBehaviour {

    public Camera targetCamera;
    private float lastProp = 0;

    void Start(){
        if (targetCamera == null){
            targetCamera = gameObject.GetComponent<Camera>();
        }
    }

    void LateUpdate(){

        if (targetCamera == null){
            return;
        }

        float currProp = ContentMenu.GetShowingPercentage();

        // lastProp starts at 0, so a first reading of 0 leaves the camera's rect as it was.
        if (currProp == lastProp){
            return;
        } else {
            lastProp = currProp;
        }

        // For example, 0.25 gives x 0.25 and width 0.75.
        targetCamera.rect = new Rect(currProp, 0f, 1f - currProp, 1f);
    }

}

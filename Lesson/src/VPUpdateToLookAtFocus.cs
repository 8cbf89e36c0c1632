/*
 * Turns the MainCameraManager instance's own transform, not camHolderTransform, toward the
 * viewpoint focus on each UpdateViewpoint call.
 */
using UnityEngine;

public class VPUpdateToLookAtFocus : VPUpdateHandler {
    
    public override void Init(Viewpoint view) {
        myViewpoint = view;
    }
    public override void UpdateViewpoint() {
        MainCameraManager.instance.transform.LookAt(myViewpoint.cameraFocus.position);
    }

}

/*
 * An update handler that binds the viewpoint but leaves the camera untouched.
 */
using UnityEngine;

public class VPUpdateDoNothingForVR : VPUpdateHandler {
    
    public override void Init(Viewpoint view) {
        myViewpoint = view;
    }
    public override void UpdateViewpoint() {
    }

}

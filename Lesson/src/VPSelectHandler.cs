/*
 * Base for viewpoint selection behaviours: Init binds the viewpoint, and TweenCameraToViewpoint
 * moves the camera there.
 */
using UnityEngine;

public abstract class VPSelectHandler : MonoBehaviour {
    
    protected Viewpoint myViewpoint;
    
    public abstract void Init(Viewpoint view);
    public abstract void TweenCameraToViewpoint(bool instantaneous);
    
}

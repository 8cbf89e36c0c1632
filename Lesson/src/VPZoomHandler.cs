/*
 * Base for viewpoint zoom behaviours: zoom by a relative delta, or set the zoom as a 0–1 fraction.
 */
using UnityEngine;

public abstract class VPZoomHandler : MonoBehaviour {
    protected Viewpoint myViewpoint;
    
    public abstract void Init(Viewpoint view);
    public abstract void UpdateZoom(float delta);
    public abstract void SetZoomPerc(float perc);
}

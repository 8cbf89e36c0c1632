/*
 * Base for viewpoint rotation behaviours: Init binds the viewpoint, and Rotate applies
 * screen-fraction drags.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class VPRotationHandler : MonoBehaviour {
    protected Viewpoint myViewpoint;
    
    public abstract void Init(Viewpoint view);
    public abstract void Rotate(Vector2 screenPercDelta);
}

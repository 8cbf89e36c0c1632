/*
 * Base for per-update viewpoint behaviours: Init binds the viewpoint, and UpdateViewpoint applies
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class VPUpdateHandler : MonoBehaviour {
    protected Viewpoint myViewpoint;
    public abstract void Init(Viewpoint view);
    public abstract void UpdateViewpoint();

}

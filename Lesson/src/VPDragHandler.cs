/*
 * Base for viewpoint drag handlers; Init binds the Viewpoint before Drag receives deltas.
 */
using UnityEngine;

public abstract class VPDragHandler : MonoBehaviour {

	protected Viewpoint myViewpoint;

	public abstract void Init(Viewpoint view);
	
	public abstract void Drag(Vector2 screenPercDelta);
}

/*
 * On viewpoint selection, places this object 1 unit up and 0.75 toward world -Z from the
 * viewpoint's initial camera position.
 */
using UnityEngine;

public class WorldCanvasPositioner : MonoBehaviour
{
	void Start()
	{
		MainCameraManager.RegisterSelectionListener(SelectionChanged);
	}

	void SelectionChanged(Viewpoint vp)
	{
		transform.position = vp.initCameraPosition.position + (Vector3.up * 1.0f) - (Vector3.forward * 0.75f);
	}
}

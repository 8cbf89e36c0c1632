/*
 * On start, hands this object's Canvas, if it has one, to
 * MainCameraManager.AdaptCanvasToInputType.
 */
using UnityEngine;

public class CanvasMultipleInputTypeSupport : MonoBehaviour
{
	void Start()
	{
		if (GetComponent<Canvas>() != null)
		{
			MainCameraManager.AdaptCanvasToInputType(gameObject.GetComponent<Canvas>());
		}
	}
}

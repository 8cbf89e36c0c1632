/*
 * Fires enableEvent whenever this component is enabled and disableEvent whenever it is disabled.
 */
using UnityEngine;

public class GOOnEnableExecuteEvent : MonoBehaviour
{
	public UnityEngine.Events.UnityEvent enableEvent;
	public UnityEngine.Events.UnityEvent disableEvent;

	void OnEnable ()
	{
		enableEvent.Invoke ();
	}

	void OnDisable ()
	{
		disableEvent.Invoke ();
	}
	
}

using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// Simple class to call a UnityEvent on Mouse Hover.
/// Works on VR and non Vr modes. Requires a collider.
/// </summary>



public class GOHoverInputListener : MonoBehaviour {


	public Collider myCollider;

	public UnityEvent hoverEnterEvent;
	public UnityEvent hoverExitEvent;
	public UnityEvent hoverEvent;



	void Start () {

		if (myCollider == null) {
			myCollider = this.gameObject.GetComponent<Collider> ();
		}

		if (myCollider == null) {
			Debug.LogError ("Improperly setup GOHoverInputListener, disabling self");
			this.enabled = false;
			return;
		}


		// Forwards hover enter, stay and exit from the input manager to the inspector events;
		// there is no button filter.
		InputManager.RegisterHoverInputListener (myCollider, HoverEnter, Hover, HoverExit);
	}





	private void HoverEnter(Ray ray, string inputID){
		hoverEnterEvent.Invoke ();
	}

	private void Hover(Ray ray, string inputID){
		hoverEvent.Invoke ();
	}

	private void HoverExit(Ray ray, string inputID){
		hoverExitEvent.Invoke ();
	}

}

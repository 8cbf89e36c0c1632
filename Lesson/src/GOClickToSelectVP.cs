/*
 * Selects viewPoint through MainCameraManager when the collider is clicked with a button allowed
 * by allowedButtons. Start reads the button mask into a seven-entry flag array, and an
 * out-of-range button index is clamped to the nearest entry. With disableColliderWhenVPSelected, a
 * selection listener turns the collider off while this viewpoint is selected and back on
 * otherwise.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Assures that when this particular GO is clicked, it selects a specific viewpoint.
/// </summary>

public class GOClickToSelectVP : MonoBehaviour {

	public Collider myCollider;
	public Viewpoint viewPoint;
	public InputButtonPermission allowedButtons;

	public bool disableColliderWhenVPSelected = true;

	private bool[] buttons = new bool[7];


	void Start () {
		if (myCollider == null) {
			myCollider = this.gameObject.GetComponent<Collider> ();
		}

		if (viewPoint == null) {
			// Falls back to a Viewpoint on this object or its children.
			viewPoint = this.gameObject.GetComponentInChildren<Viewpoint> ();
		}


		if (myCollider == null || viewPoint == null) {
			Debug.LogError ("Improperly setup GOClickInputListener, disabling self");
			this.enabled = false;
			return;
		}


		InputManager.RegisterClickInputListener (myCollider, Click, null, null, null);

		if (disableColliderWhenVPSelected) {
			MainCameraManager.RegisterSelectionListener (VPSelected);
		}

		GOClickInputListener.ReadAllowedButtonsIntoArray (buttons, allowedButtons.btns);
	}



	

	private void Click(Ray ray, int button, string ID){
		if (buttons[Mathf.Clamp(button,0,buttons.Length-1)]) {
			MainCameraManager.SelectViewpoint (viewPoint);
		}
	}


	private void VPSelected(Viewpoint vp){
		myCollider.enabled = !(disableColliderWhenVPSelected && vp == this.viewPoint);
	}
}

using UnityEngine;
using UnityEngine.Events;
using System;


/// <summary>
/// Simple class to call a UnityEvent on Mouse Click.
/// Works on VR and non Vr modes. Requires a collider.
/// </summary>


public class GOClickInputListener : MonoBehaviour {

	
	public Collider myCollider;

	public InputButtonPermission allowedButtons;

	public UnityEvent downEvent;
	public UnityEvent upEvent;
	public UnityEvent clickEvent;
	public UnityEvent dragEvent;


	/// <summary>
	/// Seven slots, one per button bit described in InputButtonPermission.
	/// </summary>
	private bool[] buttons = new bool[7];
	

	void Start () {
		ReadAllowedButtonsIntoArray (buttons, allowedButtons.btns);

		if (myCollider == null) {
			myCollider = this.gameObject.GetComponent<Collider> ();
		}

		if (myCollider == null) {
			Debug.LogError ("Improperly setup GOClickInputListener, disabling self");
			this.enabled = false;
			return;
		}


		InputManager.RegisterClickInputListener (myCollider, Click, Down, Up, Drag);
	}





	private void Down(Ray ray, int button, string inputID){
		// Button numbers beyond the array use the last slot, and negative ones use the first.
		if (buttons[Mathf.Clamp(button,0,buttons.Length-1)]) {
			downEvent.Invoke ();
		}
	}

	private void Up(Ray ray, int button, string inputID){
		if (buttons[Mathf.Clamp(button,0,buttons.Length-1)]) {
			upEvent.Invoke ();
		}
	}

	private void Click(Ray ray, int button, string inputID){
		if (buttons[Mathf.Clamp(button,0,buttons.Length-1)]) {
			clickEvent.Invoke ();
		}
	}

	private void Drag(Ray ray, Vector2 delta, int button, string inputID){
		if (buttons[Mathf.Clamp(button,0,buttons.Length-1)]) {
			dragEvent.Invoke ();
		}
	}

	/// <summary>
	/// Only sets true bits and never clears, so the array must start all false. Bit 0 of allowed
	/// maps to index 0: 41 is binary 101001, which enables indexes 0, 3 and 5.
	/// </summary>
	public static void ReadAllowedButtonsIntoArray(bool[] buttons, int allowed){
		//starting from the right: LButton, Mbutton, Rbutton, LTrigger, RTrigger, LSwivel, RSwivel
		string val = "000000000000" + Convert.ToString(allowed, 2);

		for (int x = 0; x < buttons.Length; x++) {
			if (val.Substring (val.Length - 1 - x, 1) == "1") {
				buttons [x] = true;
			}
		}
	}
}



/// <summary>
/// Bit mask of allowed buttons; the binary place values are listed below. The default 41 allows
/// LButton, LTrigger and LSwivel.
/// </summary>
[System.Serializable]
public class InputButtonPermission
{

	//LButton 			1
	//Mbutton 			10
	//Rbutton 			100
	//LTrigger 			1000
	//RTrigger			10000
	//LSwivel			100000
	//RSwivel			1000000

	public int btns = 41;

}

/*
 * Makes clicks on a collider select the step named stepToSelect through SceneSetupManager. Start
 * checks the setup, registers SelectStep with InputManager and registers StepWasSelected for step
 * changes. Unless allowReselect is set, the collider is off while its own step is selected and
 * back on for any other step.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Assures that when this particular GO is clicked, it sets a specific step.
/// </summary>

public class GOClickToSelectStep : MonoBehaviour {



	public Collider selectCollider;

	//will allow to select again 
	public bool allowReselect = false;

	public string stepToSelect = string.Empty;



	private void Start()
	{
		// An empty step ID disables the component before it registers anything.
		if (stepToSelect == string.Empty) {
			Debug.LogError ("ClickToSelectStep is not setup properly, no viewpoint, disabling self");
			this.enabled = false;
			return;
		}

		if (selectCollider == null) {
			selectCollider = this.gameObject.GetComponent<Collider> ();
		}

		if (selectCollider == null) {
			this.enabled = false;
			return;
		}


		if (SceneSetupManager.GetSelectedStepID () == stepToSelect && !allowReselect) {
			selectCollider.enabled = false;
		}

		InputManager.RegisterClickInputListener (selectCollider, SelectStep);
		SceneSetupManager.RegisterStepChangeListener (StepWasSelected);
	}


	private void SelectStep(Ray pos, int button, string inputID){
		if (allowReselect) {
			SceneSetupManager.SelectStepByID (stepToSelect);
		} else {
			if (SceneSetupManager.GetSelectedStepID () != stepToSelect) {
				SceneSetupManager.SelectStepByID (stepToSelect);
			}
		}
	}

	private void StepWasSelected(string step)
	{
		if (step == stepToSelect && !allowReselect) {
			selectCollider.enabled = false;
		}

		if (step != stepToSelect) {
			selectCollider.enabled = true;
		}
	}

	/// <summary>
	/// Public overload callable from events or other code. Unlike the click handler, it selects
	/// whatever allowReselect says.
	/// </summary>
	public void SelectStep ()
	{
		SceneSetupManager.SelectStepByID (stepToSelect);
	}
}

/*
 * Places the target at a fixed position and rotation, in local or world space. With fixate, it
 * reapplies them every 0.03 seconds until exit.
 */
using UnityEngine;

//a step to set the position and rotation of a transform
public class SSSetTransformPosition : StepSetupObj {
	//the transform we want to affect
	public Transform target;

	public Vector3 position;
	public Quaternion rotation;

	public bool fixate;
	public bool local = true;

	public override void EnterStep()
	{
		if(local){
			target.localPosition = position;
			target.localRotation = rotation;

			if(fixate){
				InvokeRepeating("FixLocalRotation", 0.0f, 0.03f);
			}
		}
		else{
			target.position = position;
			target.rotation = rotation;

			if(fixate){
				InvokeRepeating("FixGlobalRotation", 0.0f, 0.03f);
			}
		}
	}

	public override void ExitStep()
	{
		if(IsInvoking("FixLocalRotation")){
			CancelInvoke("FixLocalRotation");
		}
		if(IsInvoking("FixGlobalRotation")){
			CancelInvoke("FixGlobalRotation");
		}
	}
	
	/// <summary>
	/// With fixate, each refresh starts another repeat of the same method. ExitStep's CancelInvoke
	/// by name stops all of them at once.
	/// </summary>
	public override void RefreshStep(){
		this.EnterStep();
	}

    public override void InterruptStep()
    {
    }

	private void FixLocalRotation(){
		target.localPosition = position;
		target.localRotation = rotation;
	}
	private void FixGlobalRotation(){
		target.position = position;
		target.rotation = rotation;
	}
}

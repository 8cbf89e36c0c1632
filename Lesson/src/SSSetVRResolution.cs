/*
 * Sets the XR eye texture resolution scale on enter and refresh, saving the previous scale on
 * enter.
 */
using UnityEngine;
using UnityEngine.XR;

//a step to set the VR eye texture resolution scale
public class SSSetVRResolution : StepSetupObj {

	public float renderScale = 1.0f;

	private float scaleOnEnter;
	public bool resetOnExit = false;

	public override void EnterStep()
	{
		scaleOnEnter = XRSettings.eyeTextureResolutionScale;

		XRSettings.eyeTextureResolutionScale = renderScale;
	}

	public override void ExitStep()
	{
		// The saved scale comes back only with resetOnExit; otherwise the step's scale persists.
		if(resetOnExit){
			XRSettings.eyeTextureResolutionScale = scaleOnEnter;
		}
	}
	
	public override void RefreshStep(){
		XRSettings.eyeTextureResolutionScale = renderScale;
	}

    public override void InterruptStep()
    {

    }
}

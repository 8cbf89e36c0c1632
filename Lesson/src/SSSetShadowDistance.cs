/*
 * Sets the quality shadow distance on enter and refresh, and saves the distance found on enter.
 */
using UnityEngine;

//a step to set the shadow distance
public class SSSetShadowDistance : StepSetupObj {

	public float shadowDistance = 70f;

	private float distOnEnter;
	public bool resetOnExit = false;

	public override void EnterStep()
	{
		distOnEnter = QualitySettings.shadowDistance;

		QualitySettings.shadowDistance = shadowDistance;
		
	}

	public override void ExitStep()
	{
		// Without resetOnExit, the step's distance stays in effect after exit.
		if(resetOnExit){
			QualitySettings.shadowDistance = distOnEnter;
		}
	}
	
	public override void RefreshStep(){
		QualitySettings.shadowDistance = shadowDistance;
	}

    public override void InterruptStep()
    {
        
    }
}

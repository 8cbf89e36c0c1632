/*
 * Redirects to another step by ID on enter, and makes no call when that step is already selected.
 */
using UnityEngine;

public class SSOnEnterSelectStep : StepSetupObj 
{
	public string stepToSelect = string.Empty;

    public override void EnterStep()
    {
		if(SceneSetupManager.GetSelectedStepID() != stepToSelect)
			SceneSetupManager.SelectStepByID(stepToSelect);
    }

    public override void ExitStep()
    {
    }

    public override void RefreshStep()
    {
    }

    public override void InterruptStep()
    {
    }
}

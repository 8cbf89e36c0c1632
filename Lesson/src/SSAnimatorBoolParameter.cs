/*
 * Sets one Animator bool parameter to enterValue on enter and to exitValue on exit; a refresh
 * reapplies enterValue, and an interrupt changes nothing.
 */
using UnityEngine;

public class SSAnimatorBoolParameter : StepSetupObj {
    public Animator myAnimator;
    public string myParameterName;
    public bool enterValue = false;
    public bool exitValue = true;

    public override void EnterStep()
    {
        myAnimator.SetBool(myParameterName, enterValue);
    }

    public override void ExitStep()
    {
        myAnimator.SetBool(myParameterName, exitValue);
    }

    public override void RefreshStep()
    {       
        EnterStep();
    }

    public override void InterruptStep()
    {
    }
}

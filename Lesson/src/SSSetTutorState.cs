/*
 * Switches the tutor to one state on enter and refresh, and to another state on exit.
 */
using UnityEngine;

public class SSSetTutorState : StepSetupObj {

	public string stateToSetOnEnter = string.Empty;
	public string stateToSetOnExit = string.Empty;

	public override void EnterStep(){
		ZalreviaTutorHandler.SetTutorState(stateToSetOnEnter);
	}
	
	public override void ExitStep(){
		ZalreviaTutorHandler.SetTutorState(stateToSetOnExit);
	}
	
	public override void RefreshStep(){
		EnterStep();
	}

    public override void InterruptStep()
    {
    }
}

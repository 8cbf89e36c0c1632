using UnityEngine;

//a step to select a camera viewpoint
public class SSSetCameraViewpoint : StepSetupObj {
	//the viewpoint we want to select
	public Viewpoint viewpoint;
	public bool resetOnRefresh;

	/// <summary>
	/// Nothing is undone on exit; the selected viewpoint stays until another step changes it.
	/// </summary>
	public override void EnterStep()
	{
		MainCameraManager.SelectViewpoint(viewpoint);
	}

	public override void ExitStep()
	{
	}
	
	/// <summary>
	/// Refresh selects the viewpoint again only when resetOnRefresh is set.
	/// </summary>
	public override void RefreshStep(){
		if(resetOnRefresh){
			this.EnterStep();
		}
	}

    public override void InterruptStep()
    {
    }
}

/*
 * On enter, shows every listed object cut open, or whole when showWholeInstead is set. Exit
 * applies the opposite view, and refresh reapplies the enter view.
 */
using UnityEngine;

//a step to show objects cut open or whole
public class SSShowCutted : StepSetupObj {
	
	public MOShowCutted[] cuts;

	public bool showWholeInstead;

	
	public override void EnterStep()
	{
		if(!showWholeInstead){
			foreach(MOShowCutted c in cuts){
				c.ShowCutted();
			}
		}
		else{
			foreach(MOShowCutted c in cuts){
				c.ShowWhole();
			}
		}
	}

	public override void ExitStep()
	{
		if(!showWholeInstead){
			foreach(MOShowCutted c in cuts){
				c.ShowWhole();
			}
		}
		else{
			foreach(MOShowCutted c in cuts){
				c.ShowCutted();
			}
		}
	}
	
	public override void RefreshStep(){
		EnterStep();
	}

    public override void InterruptStep()
    {

    }
}

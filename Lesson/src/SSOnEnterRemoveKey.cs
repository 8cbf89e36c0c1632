/*
 * Entering the step pulls the assigned key out of its receiver; the other callbacks do nothing.
 */
using UnityEngine;

public class SSOnEnterRemoveKey : StepSetupObj
{
    public ZalreviaKey key;

    public override void EnterStep()
	{
        key.RemoveKey();
    }

	public override void ExitStep(){}
    public override void RefreshStep(){}
    public override void InterruptStep(){}
}

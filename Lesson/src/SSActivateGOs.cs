/*
 * Turns every listed object on when the step is entered and off when it is left; with deactivate
 * set both directions swap, and a refresh reapplies the entering state.
 */
using UnityEngine;

public class SSActivateGOs : StepSetupObj 
{
    public GameObject[] objectsToActivate;
	public bool deactivate = false;

    public override void EnterStep()
    {
		foreach (GameObject go in objectsToActivate) {
            // Null entries are only logged on enter; ExitStep skips them.
            if (go == null)
                Debug.LogWarning("NULL GO " + name);
            else if (go.activeSelf == deactivate)
                go.SetActive(!deactivate);
		}
    }

    public override void ExitStep()
    {
		foreach (GameObject go in objectsToActivate) {
            // Null entries are skipped, and only objects not already in the exit state are
            // changed.
            if (go != null && go.activeSelf != deactivate)
                go.SetActive(deactivate);
		}
    }

    public override void RefreshStep()
    {
        EnterStep();
    }

    public override void InterruptStep()
    {
    }
}

/*
 * Forwards the step calls to every StepSetupObj on the dependent objects, optionally delaying the
 * enter. When alwaysTrigger is set or the step being left is listed, entering waits delayForSlow
 * seconds in a coroutine; otherwise the dependents are entered at once. doneEntry records whether
 * the dependents have been entered. An exit or interrupt arriving during the wait stops the
 * coroutine and enters them first, so their exit or interrupt always follows an enter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SSDelayedSetup : StepSetupObj 
{
	public List<string> stepsToTriggerSlowTransition;
	public GameObject[] dependents;
	public bool alwaysTrigger = true;
	public float delayForSlow = 1;

	bool doneEntry;

	public override void EnterStep ()
	{
		doneEntry = false;
		// The manager updates its last selected ID only after all enters have run, so here it is
		// still the step being left.
		if (stepsToTriggerSlowTransition.Contains (StepSetupManager.GetLastSetupDone ()) || alwaysTrigger) {
			StartCoroutine ("WaitAndSetup");
		} else {
			doneEntry = true;
			foreach (var g in dependents) {
				foreach (var c in g.GetComponents<StepSetupObj>()) {
					c.EnterStep ();
				}
			}
		}
	}

	IEnumerator WaitAndSetup ()
	{
		yield return new WaitForSeconds (delayForSlow);

		// The flag guards against entering the dependents a second time.
		if (!doneEntry) {
			foreach (var g in dependents) {
				foreach (var c in g.GetComponents<StepSetupObj>()) {
					c.EnterStep ();
				}
			}
			doneEntry = true;
		}
	}

    public override void ExitStep()
    {
		StopCoroutine ("WaitAndSetup");
		if (!doneEntry) {
			foreach (var g in dependents) {
				foreach (var c in g.GetComponents<StepSetupObj>()) {
					c.EnterStep ();
				}
			}
			doneEntry = true;
		}

		foreach (var g in dependents) {
			foreach (var c in g.GetComponents<StepSetupObj>()) {
				c.ExitStep ();
			}
		}
    }
		

    public override void RefreshStep()
    {
		foreach (var g in dependents) {
			foreach (var c in g.GetComponents<StepSetupObj>()) {
				c.RefreshStep ();
			}
		}
    }

	public override void InterruptStep()
	{
		StopCoroutine ("WaitAndSetup");
		if (!doneEntry) {
			foreach (var g in dependents) {
				foreach (var c in g.GetComponents<StepSetupObj>()) {
					c.EnterStep ();
				}
			}
			doneEntry = true;
		}

		foreach (var g in dependents) {
			foreach (var c in g.GetComponents<StepSetupObj>()) {
				c.InterruptStep ();
			}
		}
	}
}

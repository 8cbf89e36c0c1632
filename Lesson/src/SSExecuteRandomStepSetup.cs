/*
 * Picks one option at random on each enter and forwards the step calls to every StepSetupObj on
 * that option's objects. The chosen index stays in selectedIndex, so exit, refresh and interrupt
 * reach the same option. A refresh does not pick again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SSExecuteRandomStepSetup : StepSetupObj
{

    public List<StepSetupRandomOption> stepSetupOptions;

    /// <summary>
    /// -1 means nothing was chosen (no enter yet, or no options), and it makes exit, refresh and
    /// interrupt return at once.
    /// </summary>
    int selectedIndex = -1;


    public override void EnterStep()
    {
        if (stepSetupOptions.Count < 1)
        {
            Debug.LogError("SSExecuteRandomStepSetup is not properly setup. No options given");
            selectedIndex = -1;
            return;
        }

        // The integer overload of Random.Range excludes the maximum, so with 3 options the index
        // is 0, 1 or 2.
        selectedIndex = Random.Range(0, stepSetupOptions.Count);

        foreach (var go in stepSetupOptions[selectedIndex].stepSetups)
        {
            var comps = go.GetComponents<StepSetupObj>();
            foreach (var c in comps)
            {
                c.EnterStep();
            }
        }
    }

    public override void ExitStep()
    {
        if (selectedIndex == -1)
            return;

        foreach (var go in stepSetupOptions[selectedIndex].stepSetups)
        {
            var comps = go.GetComponents<StepSetupObj>();
            foreach (var c in comps)
            {
                c.ExitStep();
            }
        }
    }

    public override void RefreshStep()
    {
        if (selectedIndex == -1)
            return;

        foreach (var go in stepSetupOptions[selectedIndex].stepSetups)
        {
            var comps = go.GetComponents<StepSetupObj>();
            foreach (var c in comps)
            {
                c.RefreshStep();
            }
        }
    }

    public override void InterruptStep()
    {
        if (selectedIndex == -1)
            return;

        foreach (var go in stepSetupOptions[selectedIndex].stepSetups)
        {
            var comps = go.GetComponents<StepSetupObj>();
            foreach (var c in comps)
            {
                c.InterruptStep();
            }
        }
    }
}

[System.Serializable]
public class StepSetupRandomOption
{
    public List<GameObject> stepSetups;
}

using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StepSetupObjs 
{
    public string stepID = string.Empty;
    //A holder contains multiple child scripts
    public List<GameObject> setupObjs = new List<GameObject>();

    ///If the user can select the next step... show the next step button
    public bool allowSelectNext = true;
    ///Here you can force a certain step to be the next, by default we handle next logically
    public string forceNextStepID = string.Empty;
    ///If the user can select the previous step... show the prev step button
    public bool allowSelectPrev = true;
    ///Here you can force a certain step to be the previous, by default we handle prev logically
    public string forcePrevStepID = string.Empty;

    public StepSetupObjs()
    {

    }

    public StepSetupObjs(string stepID, GameObject go)
    {
        this.stepID = stepID;
        setupObjs.Add(go);

    }
}

/// <summary>
/// Base for per-step behaviours; the manager calls these on every such component on a holder.
/// </summary>
public abstract class StepSetupObj : MonoBehaviour
{
    //The only way to enter a step is to select it
    public abstract void EnterStep();

    public abstract void ExitStep();
    
    public virtual void InterruptStep() { }

    /// <summary>
    /// By default a holder kept across two steps is fully exited and re-entered.
    /// </summary>
    public virtual void RefreshStep()
    {
        ExitStep();
        EnterStep();
    }
}

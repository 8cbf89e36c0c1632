/*
 * Maps each of the four step phases to its own UnityEvent, so actions can be wired in the
 * Inspector; each phase invokes only its own event.
 */
using UnityEngine;
using UnityEngine.Events;

public class SSExecuteEvents : StepSetupObj {

    public UnityEvent enterEvent;
    public UnityEvent exitEvent;
    public UnityEvent refreshEvent;
    public UnityEvent interruptEvent;

    public override void EnterStep()
    {
        enterEvent.Invoke();
    }

    public override void ExitStep()
    {
        exitEvent.Invoke();
    }

    public override void RefreshStep()
    {
        refreshEvent.Invoke();
    }

    public override void InterruptStep()
    {
        interruptEvent.Invoke();
    }
}

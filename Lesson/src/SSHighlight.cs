/*
 * Highlights each listed object in its configured colour on enter and removes the highlight on
 * exit; a refresh does both in that order, and an interrupt does nothing.
 */
using UnityEngine;

public class SSHighlight : StepSetupObj 
{
    public HighlightSetup[] highlights;

    public override void EnterStep()
    {
        foreach (var go in highlights)
        {
            go.go.Highlight(go.color);
        }
    }

    public override void ExitStep()
    {
        foreach (var go in highlights)
        {
            go.go.Unhighlight();
        }
    }

    public override void RefreshStep()
    {
        ExitStep();
        EnterStep();
    }

    public override void InterruptStep()
    {
    }
}

[System.Serializable]
public class HighlightSetup
{
    public MOHighlight go;
    public Color color = Color.blue;
}

using UnityEngine;

/// <summary>
/// Shows coloured details on enter and hides them on exit; refresh hides them, then shows them again.
/// </summary>
public class SSColorDetails : StepSetupObj 
{
    public ColorDetailSetup[] highlights;

    public override void EnterStep()
    {
        foreach (var go in highlights)
        {
            go.go.ShowDetails(go.color);
        }
    }

    public override void ExitStep()
    {
        foreach (var go in highlights)
        {
            go.go.HideDetails();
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
public class ColorDetailSetup
{
    public MOColoredDetails go;
    public Color color = Color.blue;
}

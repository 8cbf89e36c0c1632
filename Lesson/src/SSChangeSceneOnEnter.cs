using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Enter replaces the whole scene with a non-additive load, so no exit or cleanup runs here.
/// </summary>
public class SSChangeSceneOnEnter : StepSetupObj
{
    public string sceneToLoad = string.Empty;

    public override void EnterStep()
    {
        SceneManager.LoadScene(sceneToLoad);
    }

    public override void ExitStep()
    {
        //We do nothing when leaving because previous scene will be gone
    }

    public override void RefreshStep()
    {
    }

    public override void InterruptStep()
    {
    }
}

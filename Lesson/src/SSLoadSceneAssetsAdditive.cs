/*
 * Loads a scene additively on enter, then selects stepToSelectAfterLoad once the manager reports
 * that steps were added. It unloads the scene when stepToTriggerUnload becomes selected.
 * waitingToSelect limits the selection to the first addition after a load, and hasLoadedScene
 * stops a second unload. When hideDefaultAmbient is set, the ambient is hidden before that
 * selection and shown again on unload.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SSLoadSceneAssetsAdditive : StepSetupObj 
{
	public string sceneToLoadAdditively = string.Empty;
	public string stepToSelectAfterLoad = string.Empty;
    public string stepToTriggerUnload = string.Empty;
	bool waitingToSelect = false;
	bool hasLoadedScene = false;
    public bool hideDefaultAmbient = false;

	private bool initialized = false;

	void Init()
	{
		if (initialized)
			return;

		initialized = true;

        // These listeners are registered once and never removed, so they keep reacting after this
        // step is left.
        StepSetupManager.AddListenerForStepAddition(SelectStep);
        SceneSetupManager.RegisterStepChangeListener(StepWasSelected);
	}

	public override void EnterStep ()
	{
		Init ();

		waitingToSelect = true;
        hasLoadedScene = true;
        SceneManager.LoadScene(sceneToLoadAdditively, LoadSceneMode.Additive);
	}

	void SelectStep()
	{
		if (waitingToSelect) {
			waitingToSelect = false;
            if (hideDefaultAmbient)
                AmbientManager.SetAmbientVisibility(false);
            
            SceneSetupManager.SelectStepByID (stepToSelectAfterLoad);
		}
	}

	public void StepWasSelected(string stepID)
	{
		if (stepID == stepToTriggerUnload) {

            if (hasLoadedScene)
            {
                if(hideDefaultAmbient)
                    AmbientManager.SetAmbientVisibility(true);

                SceneManager.UnloadSceneAsync(sceneToLoadAdditively);
				hasLoadedScene = false;
			}
		}
	}

    public override void ExitStep()
    {
    }

    public override void RefreshStep()
    {
    }

    public override void InterruptStep()
    {
    }
}

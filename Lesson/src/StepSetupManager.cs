/*
 * Keeps the scene's step setups keyed by step ID and, on each selection, calls exit, interrupt,
 * enter and refresh on the StepSetupObj components of the holder objects involved. A holder used
 * by both the old and the new step is refreshed instead of being exited and entered. A single
 * instance is found by object name or created, owns the lookup, and creates and initializes the
 * SceneSetupManager. The static methods let setups be added or removed at run time and notify
 * listeners after additions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class StepSetupManager : MonoBehaviour 
{
    public List<StepSetupObjs> sceneSetup = new List<StepSetupObjs>();

    private UnityEvent stepAdditionListener;

    /// <summary>
    /// Each ID maps to the same list object as its StepSetupObjs.setupObjs, not to a copy.
    /// </summary>
    private Dictionary<string, List<GameObject>> holdersByID = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// Holders exited on a move to the following step; their InterruptStep runs at the start of the
    /// next selection.
    /// </summary>
    private List<GameObject> toInterrupt = new List<GameObject>();
    private string lastSelected = string.Empty;
    private bool selecting;
    private string pendingStepID;
    private bool initialized;

    //Singleton stuff
    #region Singleton

    private static StepSetupManager _instance;

    static StepSetupManager instance
    {
        get
        {
            return Instance();
        }
    }

    /// <summary>
    /// Lookup order: the cached instance, then an object named StepSetupManager with the component,
    /// then that object with a component added, then a new object.
    /// </summary>
    static StepSetupManager Instance()
    {
        if (_instance == null)
        {
            var go = GameObject.Find("StepSetupManager");

            if (go == null)
            {
                go = new GameObject("StepSetupManager");
                _instance = go.AddComponent<StepSetupManager>();
                Debug.LogWarning("No StepSetupManager object in scene, created empty");
            }
            else
            {
                _instance = go.GetComponent<StepSetupManager>();
            }

            if (_instance == null)
            {
                _instance = go.AddComponent<StepSetupManager>();
                Debug.LogWarning("No StepSetupManager script in object StepSetupManager, created empty");
            }

            _instance.Init();
        }

        return _instance;
    }
    #endregion


    void Init()
    {
        // An added component has already run Init from its own Awake when AddComponent returns.
        if (initialized)
            return;
        initialized = true;

        if (sceneSetup == null)
            sceneSetup = new List<StepSetupObjs>();


        // With two setups for the same ID, only the first one's holders are ever selected, though
        // sceneSetup still holds both.
        holdersByID = new Dictionary<string, List<GameObject>>();
        foreach (var ss in sceneSetup)
        {
            if (holdersByID.ContainsKey(ss.stepID))
            {
                Debug.LogWarning("Step setup defined twice for ID: " + ss.stepID + ". Ignoring all but first");
            }
            else
            {
                holdersByID.Add(ss.stepID, ss.setupObjs);
            }
        }

        toInterrupt = new List<GameObject>();

        var ssmanager = gameObject.AddComponent<SceneSetupManager>();

        ssmanager.Initialize(sceneSetup, this);

        stepAdditionListener = new UnityEvent();
    }

    void Awake()
    {
        //Actualy initialize SSManager
        //(this will not do anything if already initialized)
        Instance();
    }

    public void DoSelectStep(string stepID)
    {
        // A step asked for while another is being selected (by a holder's EnterStep) is selected
        // once that selection has finished.
        if (selecting)
        {
            pendingStepID = stepID;
            return;
        }
        selecting = true;

        // Interrupts deferred by the previous selection run before anything else.
        foreach (var oldGO in toInterrupt)
        {
            var comps = oldGO.GetComponents<StepSetupObj>();
            foreach (var c in comps)
            {
                c.InterruptStep();
            }
        }
        toInterrupt.Clear();

        List<GameObject> toExit = new List<GameObject>();
        List<GameObject> toEnter = new List<GameObject>();
        List<GameObject> toRefresh = new List<GameObject>();

        if (lastSelected != string.Empty && holdersByID.ContainsKey(lastSelected))
            toExit.AddRange(holdersByID[lastSelected]);

        //Check who to enter/refresh
        if (holdersByID.ContainsKey(stepID))
        {
            // Example: the old step has holders h1 and h2, and the new step has h2 and h3; h1
            // exits, h3 enters and h2 refreshes.
            foreach (var go in holdersByID[stepID])
            {
                if (toExit.Contains(go))
                {
                    toExit.Remove(go);
                    toRefresh.Add(go);
                }
                else
                {
                    toEnter.Add(go);
                }
            }
        }

        //Always exit first
        foreach (var oldGO in toExit)
        {
            var comps = oldGO.GetComponents<StepSetupObj>();
            foreach (var c in comps)
            {
                c.ExitStep();
            }
        }

        //If this is the next step "interrupt" on signal of exit
        if (lastSelected != string.Empty && SceneSetupManager.PeekFollowingStepID(lastSelected) == stepID)
        {
            toInterrupt.AddRange( toExit);
        }
        else
        {
            foreach (var oldGO in toExit)
            {
                var comps = oldGO.GetComponents<StepSetupObj>();
                foreach (var c in comps)
                {
                    c.InterruptStep();
                }
            }
        }

        // Enters run before refreshes.
        foreach (var newGO in toEnter)
        {
            var comps = newGO.GetComponents<StepSetupObj>();
            foreach (var c in comps)
            {
                c.EnterStep();
            }
        }

        foreach (var existingGO in toRefresh)
        {
            var comps = existingGO.GetComponents<StepSetupObj>();
            foreach (var c in comps)
            {
                c.RefreshStep();
            }
        }

        // Updated only after every enter and refresh, so during them GetLastSetupDone still
        // returns the step being left.
        lastSelected = stepID;

        DealWithNavButtonsForSelected();

        selecting = false;
        // Only the latest request is kept; if two selections are asked for during one selection,
        // the first is dropped.
        if (pendingStepID != null)
        {
            string next = pendingStepID;
            pendingStepID = null;
            DoSelectStep(next);
        }
    }

    /// <summary>
    /// Chooses each navigation button's target as the forced step ID when that step exists, else
    /// the neighbouring step in order; a button is hidden when there is neither, when it is
    /// disallowed, or when the selected ID has no setup.
    /// </summary>
    void DealWithNavButtonsForSelected()
    {
        StepSetupObjs ssSelected = null;
        foreach (var ss in sceneSetup)
        {
            // The first setup of a repeated ID is the one used, as in Init.
            if (ss.stepID == lastSelected && ssSelected == null)
                ssSelected = ss;
        }

        if (ssSelected == null)
        {
            NavigationManager.HidePrevBtn();
            NavigationManager.HideNextBtn();
            return;
        }

        //Handle previous button
        if (ssSelected.allowSelectPrev)
        {
            if (ssSelected.forcePrevStepID != string.Empty &&
                SceneSetupManager.HasStepWithID(ssSelected.forcePrevStepID))
            {
                NavigationManager.ShowPrevBtn(ssSelected.forcePrevStepID);
            }
            else if (SceneSetupManager.PeekPrevStepID(ssSelected.stepID) != string.Empty)
            {
                NavigationManager.ShowPrevBtn(SceneSetupManager.PeekPrevStepID(ssSelected.stepID));
            }
            else
            {
                NavigationManager.HidePrevBtn();
            }
        }
        else
        {
            NavigationManager.HidePrevBtn();
        }
        //Handle next button
        if (ssSelected.allowSelectNext)
        {
            if (ssSelected.forceNextStepID != string.Empty && 
                SceneSetupManager.HasStepWithID(ssSelected.forceNextStepID))
            {
                NavigationManager.ShowNextBtn(ssSelected.forceNextStepID);
            }
            else if (SceneSetupManager.PeekFollowingStepID(ssSelected.stepID) != string.Empty)
            {
                NavigationManager.ShowNextBtn(SceneSetupManager.PeekFollowingStepID(ssSelected.stepID));
            }
            else
            {
                NavigationManager.HideNextBtn();
            }
        }
        else
        {
            NavigationManager.HideNextBtn();
        }
    }

    //Public static interface
    #region STATIC INTERFACE

    public static string GetLastSetupDone()
    {
        return instance.lastSelected;
    }

    /// <summary>
    /// Will add the step setup to the list of setups to be triggered
    /// </summary>
    /// <param name="steps"></param>
    public static void AddStepSetups(List<StepSetupObjs> steps)
    {
        int index = 0;
        foreach (var step in steps)
        {
            // The first added step with no forced previous step gets the scene's first step as its
            // previous one; for example, adding X and Y sets X's previous to sceneSetup[0].
            if(index == 0 && step.allowSelectPrev && step.forcePrevStepID == string.Empty)
            {
                step.forcePrevStepID = instance.sceneSetup[0].stepID;
            }
            // Duplicate IDs are logged and skipped here, but the whole list is still passed on to
            // SceneSetupManager.
            if (instance.holdersByID.ContainsKey(step.stepID))
            {
                Debug.LogError("Step id " + step.stepID + " is already on the list, will ignore this new add");
            }
            else
            {
                instance.holdersByID.Add(step.stepID, step.setupObjs);
                instance.sceneSetup.Add(step);
            }
            index++;
        }
        SceneSetupManager.AddStepSetups(steps);

        // Listeners run after both registries hold the new steps, so they can select one of them.
        instance.stepAdditionListener.Invoke();
    }


    /// <summary>
    /// Does nothing when no manager exists, so removal never creates one; setups are removed from
    /// sceneSetup by reference and from the lookup by ID.
    /// </summary>
    public static void RemoveStepSetups(List<StepSetupObjs> steps)
    {
        //remove from dict
        if (_instance == null)
            return;

        foreach(var step in steps)
        {
            instance.holdersByID.Remove(step.stepID);
            instance.sceneSetup.Remove(step);
        }
        SceneSetupManager.RemoveStepSetups(steps);
    }

    public static void AddListenerForStepAddition(UnityAction listener)
    {
        instance.stepAdditionListener.AddListener(listener);
    }
    #endregion
    
}

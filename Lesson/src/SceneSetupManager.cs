/*
 * Keeps an ordered list of step IDs and a selected index, and moves through them by notifying
 * step-change listeners first, then passing the ID to StepSetupManager.DoSelectStep. Initialize
 * must run before any static method, because it sets the shared instance and builds the list; it
 * selects the first step when the list is not empty. Steps can later be appended or removed by ID.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

[System.Serializable]
public class ZalreviaStepChangedEvent : UnityEvent<string>
{}


public class SceneSetupManager : MonoBehaviour {

	private static SceneSetupManager instance;
	
	private StepSetupManager stepManager;
	
	private List<string> steps;

	/// <summary>
	/// Index into steps; 0 after Initialize.
	/// </summary>
	private int selected = 0;

	/// <summary>
	/// Null until the first registration, which is why each Invoke is guarded.
	/// </summary>
	private ZalreviaStepChangedEvent stepChangeListeners;

	public void Initialize(List<StepSetupObjs> sceneSetup, StepSetupManager stepManager)
	{
		instance = this;
		
		this.stepManager = stepManager;
		
		steps = new List<string>();
		foreach(StepSetupObjs step in sceneSetup)
		{
			steps.Add(step.stepID);
		}
		
		if(steps.Count == 0)
		{
			return;
		}

		stepManager.DoSelectStep(steps[selected]);
	}
	
	void Update()
	{
	}

	
	/// <summary>
	/// At the last step this does nothing and fires no event.
	/// </summary>
	public static void GoToNextStep()
	{
		if(instance.selected < (instance.steps.Count-1))
		{
			instance.selected ++;
			
			if(instance.stepChangeListeners != null)
			{
				instance.stepChangeListeners.Invoke(instance.steps[instance.selected]);
			}


			instance.stepManager.DoSelectStep(instance.steps[instance.selected]);
		}
	}
	
	public static void GoToPrevStep()
	{
		if(instance.selected > 0)
		{
			instance.selected --;
			
			if(instance.stepChangeListeners != null)
			{
				instance.stepChangeListeners.Invoke(instance.steps[instance.selected]);
			}

			instance.stepManager.DoSelectStep(instance.steps[instance.selected]);
		}
	}
	
	
	/// <summary>
	/// An ID not in the list leaves the selection unchanged and fires nothing.
	/// </summary>
	public static void SelectStepByID(string stepID)
	{		

		foreach(string step in instance.steps)
		{
			if(step == stepID)
			{
				

				instance.selected = instance.steps.IndexOf(step);

				if(instance.stepChangeListeners != null)
				{
					instance.stepChangeListeners.Invoke(instance.steps[instance.selected]);;
				}

				instance.stepManager.DoSelectStep(instance.steps[instance.selected]);
				return;
			}
		}
		
		
	}

	public static string PeekFollowingStepID(string stepID)
	{
		int index = instance.steps.IndexOf(stepID);
		// Example: with three steps the last one has index 2, which is above 1, so it returns
		// empty; an unknown ID gives index -1 and also returns empty.
		if(index < 0 || index > (instance.steps.Count - 2))
		{
			return string.Empty;
		}

		return instance.steps[index+1];
	}

	public static string PeekPrevStepID(string stepID)
	{
		int index = instance.steps.IndexOf(stepID);
		if(index < 1)
		{
			return string.Empty;
		}
		
		return instance.steps[index-1];
	}

	public static string GetSelectedStepID()
	{
		return instance.steps[instance.selected];
	}

	public static bool HasStepWithID(string ID)
	{
		return instance.steps.Contains(ID);
	}
	
	
	/// <summary>
	/// The new listener is called at once with the current step, so the list must not be empty.
	/// </summary>
	public static void RegisterStepChangeListener(UnityAction<string> listener)
	{
		if(instance.stepChangeListeners == null)
		{
			instance.stepChangeListeners = new ZalreviaStepChangedEvent();
		}
		
		instance.stepChangeListeners.AddListener(listener);
		
		listener.Invoke(instance.steps[instance.selected]);
	}

	/// <summary>
	/// New IDs are appended at the end and IDs already present are skipped, so order follows first
	/// addition.
	/// </summary>
	public static void AddStepSetups(List<StepSetupObjs> steps)
	{
		foreach(StepSetupObjs step in steps)
		{
			if(!instance.steps.Contains(step.stepID))
			{
				instance.steps.Add(step.stepID);
			}
		}
	}
	
	/// <summary>
	/// Removing a step at or before the selected one moves selected back by one, so it keeps its
	/// step, or takes the one before a removed selected step, and stays within the list.
	/// </summary>
	public static void RemoveStepSetups(List<StepSetupObjs> steps)
	{
		foreach(StepSetupObjs step in steps)
		{
			int index = instance.steps.IndexOf(step.stepID);
			if(index >= 0 && index <= instance.selected && instance.selected > 0)
			{
				instance.selected --;
			}
			instance.steps.Remove(step.stepID);
		}
	}
}

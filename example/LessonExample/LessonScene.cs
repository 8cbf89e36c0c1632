using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Builds the objects a lesson scene holds, as Unity would load them: each object is built inactive, its
/// fields are set, and it is activated, so Awake sees the scene's values.
/// </summary>
public static class LessonScene
{
    /// <summary>
    /// Clears the engine and sets the screen and the player's data folder.
    /// </summary>
    public static void Open(string dataPath)
    {
        Engine.Reset();
        Screen.SetResolution(1280, 720, false);
        Application.SetPersistentDataPath(dataPath);
        LayerMask.SetLayerName(8, "FeedbackCamera");
    }

    /// <summary>
    /// The camera rig: InterfaceInitializer and MainCameraManager with the desktop camera and the feedback camera.
    /// </summary>
    public static MainCameraManager CameraRig(Viewpoint initialViewpoint = null)
    {
        GameObject rig = new GameObject("CameraRig");
        rig.SetActive(false);
        rig.AddComponent<InterfaceInitializer>();
        MainCameraManager manager = rig.AddComponent<MainCameraManager>();
        manager.initialViewpoint = initialViewpoint;
        manager.defaultCamera = Child(rig, "DefaultCamera");
        manager.htcViveCamera = Child(rig, "[CameraRig]");
        manager.gearVRCamera = Child(rig, "OVRCameraRig");
        GameObject main = Child(manager.defaultCamera, "MainCamera");
        main.tag = "MainCamera";
        main.AddComponent<Camera>();
        Child(manager.defaultCamera, "FeedbackCamera").AddComponent<Camera>();
        manager.defaultCamera.SetActive(false);
        manager.htcViveCamera.SetActive(false);
        manager.gearVRCamera.SetActive(false);
        rig.SetActive(true);
        return manager;
    }

    /// <summary>
    /// The scene's StepSetupManager, looked up by its name, with one holder per step.
    /// </summary>
    public static StepSetupManager Steps(params StepSetupObjs[] steps)
    {
        GameObject go = new GameObject("StepSetupManager");
        go.SetActive(false);
        StepSetupManager manager = go.AddComponent<StepSetupManager>();
        manager.sceneSetup = new List<StepSetupObjs>(steps);
        go.SetActive(true);
        return manager;
    }

    /// <summary>
    /// A step holder carrying one step component, its fields set by the caller before it wakes.
    /// </summary>
    public static StepSetupObjs Step<T>(string stepID, System.Action<T> setup = null) where T : StepSetupObj
    {
        GameObject holder = new GameObject(stepID);
        holder.SetActive(false);
        T component = holder.AddComponent<T>();
        if (setup != null)
        {
            setup(component);
        }
        holder.SetActive(true);
        return new StepSetupObjs(stepID, holder);
    }

    /// <summary>
    /// The VR hands' input manager with two untracked controllers, as a scene holds it: DragGOWithinBounds reads
    /// the hands while an object is held.
    /// </summary>
    public static VRInputManager VRHands()
    {
        GameObject hands = new GameObject("VRInput");
        hands.SetActive(false);
        VRInputManager vr = hands.AddComponent<VRInputManager>();
        vr.leftController = Child(hands, "Left").AddComponent<SteamVR_TrackedObject>();
        vr.rightController = Child(hands, "Right").AddComponent<SteamVR_TrackedObject>();
        hands.SetActive(true);
        return vr;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// A click on a UI object as the event system delivers it, then one frame.
    /// </summary>
    public static void Click(GameObject target)
    {
        ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Engine.Step();
    }

    /// <summary>
    /// A mouse drag with the given button from one screen point to another, a frame for each of its steps.
    /// </summary>
    public static void Drag(int button, Vector2 from, Vector2 to, int steps = 5)
    {
        Input.SetMousePosition(from);
        Input.SetMouseButton(button, true);
        Engine.Step();
        for (int i = 1; i <= steps; i++)
        {
            Input.SetMousePosition(Vector2.Lerp(from, to, (float)i / steps));
            Engine.Step();
        }
        Input.SetMouseButton(button, false);
        Engine.Step();
    }

    /// <summary>
    /// A turn of the mouse wheel for one frame.
    /// </summary>
    public static void Wheel(float amount)
    {
        Input.SetAxis("Mouse ScrollWheel", amount);
        Engine.Step();
    }

    /// <summary>
    /// The texts of the content panel, in order.
    /// </summary>
    public static List<string> PanelTexts()
    {
        List<string> texts = new List<string>();
        foreach (UnityEngine.UI.Text text in ContentMenu.GetContentHolder().GetComponentsInChildren<UnityEngine.UI.Text>())
        {
            texts.Add(text.text);
        }
        return texts;
    }
}

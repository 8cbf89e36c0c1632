// Stand-in for the Oculus Utilities package (OVRInput, OVRInputModule, OVRRaycaster); input is driven by the host.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The active controller's state. Nothing is pressed or touched and the axes are zero until the host
// sets them; GetDown/GetUp are true during the first frame step after the change.
public static class OVRInput
{
    public enum Button { PrimaryIndexTrigger, PrimaryTouchpad }
    public enum Touch { PrimaryTouchpad }
    public enum Axis2D { PrimaryTouchpad }
    public enum Controller { Active }

    struct State
    {
        public bool on;
        public int frame;
    }

    static readonly Dictionary<Button, State> s_Buttons = new Dictionary<Button, State>();
    static readonly Dictionary<Touch, State> s_Touches = new Dictionary<Touch, State>();
    static readonly Dictionary<Axis2D, Vector2> s_Axes = new Dictionary<Axis2D, Vector2>();

    static OVRInput()
    {
        Engine.OnReset += () =>
        {
            s_Buttons.Clear();
            s_Touches.Clear();
            s_Axes.Clear();
        };
    }

    public static bool Get(Button button, Controller controllerMask = Controller.Active)
    {
        return s_Buttons.TryGetValue(button, out State s) && s.on;
    }

    public static bool GetDown(Button button, Controller controllerMask = Controller.Active)
    {
        return s_Buttons.TryGetValue(button, out State s) && s.on && s.frame == Time.frameCount;
    }

    public static bool GetUp(Button button, Controller controllerMask = Controller.Active)
    {
        return s_Buttons.TryGetValue(button, out State s) && !s.on && s.frame == Time.frameCount;
    }

    public static bool Get(Touch touch, Controller controllerMask = Controller.Active)
    {
        return s_Touches.TryGetValue(touch, out State s) && s.on;
    }

    public static Vector2 Get(Axis2D axis, Controller controllerMask = Controller.Active)
    {
        return s_Axes.TryGetValue(axis, out Vector2 v) ? v : Vector2.zero;
    }

    // Host setters.
    public static void SetButton(Button button, bool pressed)
    {
        if (Get(button) != pressed)
        {
            s_Buttons[button] = new State { on = pressed, frame = Time.frameCount + 1 };
        }
    }

    public static void SetTouch(Touch touch, bool touched)
    {
        if (Get(touch) != touched)
        {
            s_Touches[touch] = new State { on = touched, frame = Time.frameCount + 1 };
        }
    }

    public static void SetAxis2D(Axis2D axis, Vector2 value)
    {
        s_Axes[axis] = value;
    }
}

// Gaze/controller pointer module for world-space canvases. The stand-in has no renderer, so no UI
// is ever hit and a pass of Process sends no pointer events.
public class OVRInputModule : PointerInputModule
{
    public bool activated { get; private set; }

    public override void ActivateModule()
    {
        base.ActivateModule();
        activated = true;
    }

    public override void DeactivateModule()
    {
        base.DeactivateModule();
        activated = false;
    }

    public override void Process()
    {
    }
}

// GraphicRaycaster for canvases seen through the VR camera.
public class OVRRaycaster : GraphicRaycaster
{
}

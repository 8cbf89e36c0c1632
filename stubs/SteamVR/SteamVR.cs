// Stand-in for the SteamVR plugin (tracked controllers and their buttons); devices are driven by the host.
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR
{
    // OpenVR's button ids (openvr.h); only the ones the scripts use.
    public enum EVRButtonId
    {
        k_EButton_ApplicationMenu = 1,
        k_EButton_Axis0 = 32,
        k_EButton_Axis1 = 33,
    }
}

public class SteamVR_TrackedObject : MonoBehaviour
{
    public enum EIndex
    {
        None = -1, Hmd = 0, Device1, Device2
    }

    // None until the host assigns the tracked device index.
    public EIndex index = EIndex.None;
}

public class SteamVR_Controller
{
    static readonly Dictionary<int, Device> s_Devices = new Dictionary<int, Device>();

    static SteamVR_Controller()
    {
        Engine.OnReset += () => s_Devices.Clear();
    }

    public static Device Input(int deviceIndex)
    {
        if (!s_Devices.TryGetValue(deviceIndex, out Device d))
        {
            s_Devices[deviceIndex] = d = new Device();
        }
        return d;
    }

    // A controller's state. Nothing is pressed or touched and the axes are zero until the host sets
    // them; Down/Up are true during the first frame step after the change.
    public class Device
    {
        struct State
        {
            public bool on;
            public int frame;
        }

        readonly Dictionary<Valve.VR.EVRButtonId, State> m_Press = new Dictionary<Valve.VR.EVRButtonId, State>();
        readonly Dictionary<Valve.VR.EVRButtonId, State> m_Touch = new Dictionary<Valve.VR.EVRButtonId, State>();
        readonly Dictionary<Valve.VR.EVRButtonId, Vector2> m_Axis = new Dictionary<Valve.VR.EVRButtonId, Vector2>();

        public ushort lastHapticPulse { get; private set; }
        public int lastHapticPulseFrame { get; private set; } = -1;

        public bool GetPress(Valve.VR.EVRButtonId buttonId) => Get(m_Press, buttonId).on;
        public bool GetPressDown(Valve.VR.EVRButtonId buttonId) => Changed(m_Press, buttonId, true);
        public bool GetPressUp(Valve.VR.EVRButtonId buttonId) => Changed(m_Press, buttonId, false);
        public bool GetTouchDown(Valve.VR.EVRButtonId buttonId) => Changed(m_Touch, buttonId, true);
        public bool GetTouchUp(Valve.VR.EVRButtonId buttonId) => Changed(m_Touch, buttonId, false);

        public Vector2 GetAxis(Valve.VR.EVRButtonId buttonId = Valve.VR.EVRButtonId.k_EButton_Axis0)
        {
            return m_Axis.TryGetValue(buttonId, out Vector2 v) ? v : Vector2.zero;
        }

        public void TriggerHapticPulse(ushort durationMicroSec = 500, Valve.VR.EVRButtonId buttonId = Valve.VR.EVRButtonId.k_EButton_Axis0)
        {
            lastHapticPulse = durationMicroSec;
            lastHapticPulseFrame = Time.frameCount;
        }

        // Host setters.
        public void SetPress(Valve.VR.EVRButtonId buttonId, bool pressed) => Set(m_Press, buttonId, pressed);

        static State Get(Dictionary<Valve.VR.EVRButtonId, State> states, Valve.VR.EVRButtonId id)
        {
            return states.TryGetValue(id, out State s) ? s : new State { frame = -1 };
        }

        static bool Changed(Dictionary<Valve.VR.EVRButtonId, State> states, Valve.VR.EVRButtonId id, bool on)
        {
            State s = Get(states, id);
            return s.on == on && s.frame == Time.frameCount;
        }

        static void Set(Dictionary<Valve.VR.EVRButtonId, State> states, Valve.VR.EVRButtonId id, bool on)
        {
            if (Get(states, id).on != on)
            {
                states[id] = new State { on = on, frame = Time.frameCount + 1 };
            }
        }
    }
}

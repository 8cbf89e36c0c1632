// Stand-in for UnityEngine.Input, KeyCode and Touch (Unity is the host and is not rebuilt).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    public enum KeyCode
    {
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323
    }

    // Device state set by the host (Set* methods, not in Unity) before a frame step. A press or release shows as
    // Down/Up during the next Engine.Step only. The mouse delta axes ("Mouse ScrollWheel", "Mouse X", "Mouse Y") are
    // per frame: a value set applies to the next step only; other axes keep their value until set again.
    public static class Input
    {
        static Vector3 s_Mouse;
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_PendingDown = new HashSet<KeyCode>(), s_PendingUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly Dictionary<string, float> s_FrameAxes = new Dictionary<string, float>(), s_PendingAxes = new Dictionary<string, float>();
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition => s_Mouse;
        public static int touchCount => s_Touches.Length;
        public static Touch GetTouch(int index) => s_Touches[index];

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static float GetAxis(string axisName)
        {
            Dictionary<string, float> axes = IsFrameAxis(axisName) ? s_FrameAxes : s_Axes;
            // An axis name that was never set gives 0 here, unlike Unity, which throws
            // ArgumentException for an axis not set up in the Input Manager; the stored value is
            // also returned as set, with none of the sensitivity or gravity smoothing Unity
            // applies to key-driven axes.
            return axes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        static bool IsFrameAxis(string name) => name.StartsWith("Mouse ");

        public static void SetMousePosition(Vector3 position) => s_Mouse = position;
        public static void SetMouseButton(int button, bool pressed) => SetKey(KeyCode.Mouse0 + button, pressed);

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && s_Held.Add(key))
            {
                s_PendingDown.Add(key);
            }
            else if (!pressed && s_Held.Remove(key))
            {
                s_PendingUp.Add(key);
            }
        }

        public static void SetAxis(string name, float value) => (IsFrameAxis(name) ? s_PendingAxes : s_Axes)[name] = value;
        public static void SetTouches(params Touch[] touches) => s_Touches = touches ?? new Touch[0];

        internal static void BeginFrame()
        {
            Move(s_PendingDown, s_Down);
            Move(s_PendingUp, s_Up);
            s_FrameAxes.Clear();
            foreach (KeyValuePair<string, float> kv in s_PendingAxes)
            {
                s_FrameAxes[kv.Key] = kv.Value;
            }
            s_PendingAxes.Clear();
        }

        static void Move(HashSet<KeyCode> from, HashSet<KeyCode> to)
        {
            to.Clear();
            to.UnionWith(from);
            from.Clear();
        }

        internal static void Reset()
        {
            s_Mouse = Vector3.zero;
            foreach (HashSet<KeyCode> set in new[] { s_Held, s_Down, s_Up, s_PendingDown, s_PendingUp })
            {
                set.Clear();
            }
            s_Axes.Clear();
            s_FrameAxes.Clear();
            s_PendingAxes.Clear();
            s_Touches = new Touch[0];
        }
    }
}

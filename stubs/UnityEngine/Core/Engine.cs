// Stand-in for Unity's player loop (Engine, not in Unity: the host's frame step) and UnityEngine.Time (Unity is the host and is not rebuilt).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    // Host-facing: the host (example program, tests) runs frames with Step/Run and clears everything with Reset.
    // Frame order: time and input, Start (once, before the first Update), Update, coroutines, Invoke timers,
    // LateUpdate, WaitForEndOfFrame coroutines, then the destroys of the frame.
    // An exception thrown by a message, coroutine or invoked method is logged (Debug.LogException) and kept in
    // Exceptions, and the frame goes on, as in Unity.
    public static class Engine
    {
        const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Component> s_Components = new List<Component>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> s_Destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        static bool s_InStep, s_EndOfFrame, s_Resetting;

        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static event Action OnReset;
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++)
            {
                Step(deltaTime);
            }
        }

        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            s_InStep = true;
            try
            {
                int n = s_Components.Count;
                for (int i = 0; i < n; i++)
                {
                    Component c = s_Components[i];
                    if (c.m_Live && !c.m_Started && !c.m_Destroyed)
                    {
                        c.m_Started = true;
                        Call(c, "Start");
                    }
                }
                // Step calls no FixedUpdate. Unity calls FixedUpdate, together with its physics
                // step, on a fixed timestep before Update.
                Each("Update");
                ResumeCoroutines(false);
                RunInvokes();
                Each("LateUpdate");
                s_EndOfFrame = true;
                ResumeCoroutines(true);
                for (int i = 0; i < s_Destroys.Count; i++)
                {
                    if (s_Destroys[i].time <= Time.time + 1e-5f)
                    {
                        Object o = s_Destroys[i].obj;
                        s_Destroys.RemoveAt(i--);
                        DestroyNow(o);
                    }
                }
            }
            finally
            {
                s_InStep = s_EndOfFrame = false;
            }
            s_Objects.RemoveAll(go => go.m_Destroyed);
            s_Components.RemoveAll(c => c.m_Destroyed);
        }

        // Destroys every object (with OnDisable/OnDestroy) and clears time, input, resources and the registries;
        // other parts clear their static state through OnReset.
        public static void Reset()
        {
            s_Resetting = true;
            try
            {
                foreach (GameObject go in s_Objects.ToArray())
                {
                    if (go.m_Transform.m_Parent == null)
                    {
                        DestroyNow(go);
                    }
                }
                foreach (GameObject go in s_Objects.ToArray())
                {
                    Kill(go);
                }
                s_Objects.Clear();
                s_Components.Clear();
                s_Coroutines.Clear();
                s_Invokes.Clear();
                s_Destroys.Clear();
                Time.Reset();
                Input.Reset();
                Resources.Clear();
                OnReset?.Invoke();
            }
            finally
            {
                s_Resetting = false;
                Exceptions.Clear();
            }
        }

        static void Each(string message)
        {
            int n = s_Components.Count;
            for (int i = 0; i < n; i++)
            {
                Component c = s_Components[i];
                if (c.m_Live && c.m_Started && !c.m_Destroyed)
                {
                    Call(c, message);
                }
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            if (!s_Resetting)
            {
                Debug.LogException(e);
            }
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        // A message: a method without parameters, of any visibility, declared by the type or a base type.
        internal static void Call(Component c, string name)
        {
            Type t = c.GetType();
            if (!s_Messages.TryGetValue((t, name), out MethodInfo m))
            {
                for (Type k = t; m == null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
                {
                    m = k.GetMethod(name, Methods, null, Type.EmptyTypes, null);
                }
                s_Messages[(t, name)] = m;
            }
            // Here any message that returns an IEnumerator is run as a coroutine. Unity allows
            // this for Start but not for Awake or Update.
            if (m != null && Invoke(c, m, null) is IEnumerator e && c is MonoBehaviour mb)
            {
                StartCoroutine(mb, e, null);
            }
        }

        // A method by name taking nothing or one argument (SendMessage, StartCoroutine(string), Invoke).
        static MethodInfo FindNamed(Type t, string name)
        {
            for (Type k = t; k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
            {
                foreach (MethodInfo m in k.GetMethods(Methods))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        internal static object CallByName(Component c, string name, object value, bool logMissing)
        {
            MethodInfo m = FindNamed(c.GetType(), name);
            if (m == null)
            {
                if (logMissing)
                {
                    Debug.LogError("Trying to call method " + c.GetType().Name + "." + name + ": it couldn't be found.");
                }
                return null;
            }
            return Invoke(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            bool any = false;
            if (go.activeInHierarchy)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!c.m_Destroyed && FindNamed(c.GetType(), name) != null)
                    {
                        any = true;
                        CallByName(c, name, value, false);
                    }
                }
            }
            return any;
        }

        // The object became active in the hierarchy: Awake (once) and OnEnable for each component, parents first.
        // As in Unity, the engine's own components (cameras, colliders...) of the whole hierarchy are enabled
        // before any script of it wakes, so Awake finds e.g. Camera.main on a child.
        internal static void Activate(GameObject go, bool top = true)
        {
            if (top)
            {
                WakeBuiltIns(go);
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                {
                    return;
                }
                if (!c.m_Destroyed)
                {
                    Wake(c);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy)
                {
                    Activate(child.m_GameObject, false);
                }
            }
        }

        static void WakeBuiltIns(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) && !c.m_Destroyed && go.activeInHierarchy)
                {
                    Wake(c);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    WakeBuiltIns(child.m_GameObject);
                }
            }
        }

        internal static void Wake(Component c)
        {
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Call(c, "Awake");
            }
            if (!c.m_Live && !c.m_Destroyed && c.m_GameObject.activeInHierarchy && (!(c is Behaviour b) || b.m_Enabled))
            {
                c.m_Live = true;
                Call(c, "OnEnable");
            }
        }

        // The object became inactive in the hierarchy: OnDisable, and its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Live)
                {
                    c.m_Live = false;
                    Call(c, "OnDisable");
                }
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(co => co.m_Owner == mb);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    Deactivate(child.m_GameObject);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay) => s_Destroys.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.m_InScene && go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                foreach (Component c in go.GetComponentsInChildren<Component>(true))
                {
                    if (c.m_Awoken)
                    {
                        c.m_Awoken = false;
                        Call(c, "OnDestroy");
                    }
                }
                if (go.m_Destroyed)
                {
                    return;
                }
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
                Kill(go);
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Can't destroy Transform component of '" + t.name + "'. Destroy the game object instead.");
            }
            else if (obj is Component c)
            {
                if (c.m_Live)
                {
                    c.m_Live = false;
                    Call(c, "OnDisable");
                }
                if (c.m_Awoken)
                {
                    c.m_Awoken = false;
                    Call(c, "OnDestroy");
                }
                c.m_GameObject.m_Components.Remove(c);
                Kill(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void Kill(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
            {
                Kill(c);
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                Kill(child.m_GameObject);
            }
        }

        static void Kill(Component c)
        {
            c.m_Destroyed = true;
            c.m_Live = false;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(co => co.m_Owner == mb);
                CancelInvokes(i => i.owner == mb);
            }
        }

        // Coroutines: run at once up to the first yield, then resumed after Update (or at the end of the frame).
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null || mb.m_Destroyed || !mb.m_GameObject.m_InScene || !mb.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = mb, m_Method = method };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.m_Done = true;
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        co.m_Done = true;
                        foreach (Coroutine waiter in s_Coroutines.ToArray())
                        {
                            if (!waiter.m_Done && waiter.m_Wait == co)
                            {
                                waiter.m_Wait = null;
                                Advance(waiter);
                            }
                        }
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                if (y is Coroutine child && child.m_Done)
                {
                    continue;
                }
                co.m_Wait = y;
                co.m_WaitFrame = Time.frameCount;
                if (y is WaitForSeconds w)
                {
                    co.m_WaitTime = Time.time + w.m_Seconds;
                }
                else if (y is WaitForEndOfFrame && (!s_InStep || s_EndOfFrame))
                {
                    co.m_WaitFrame++;
                }
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co.m_Wait;
            if (y is WaitForEndOfFrame)
            {
                return endOfFrame && Time.frameCount >= co.m_WaitFrame;
            }
            if (endOfFrame || Time.frameCount <= co.m_WaitFrame)
            {
                return false;
            }
            return y is WaitForSeconds ? Time.time + 1e-5f >= co.m_WaitTime : !(y is Coroutine c) || c.m_Done;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (!co.m_Done && Ready(co, endOfFrame))
                {
                    Advance(co);
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (match(co))
                {
                    co.m_Done = true;
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due, rate;
            internal bool dead;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate) =>
            s_Invokes.Add(new InvokeEntry { owner = mb, method = method, due = Time.time + time, rate = rate });

        internal static void CancelInvokes(Predicate<InvokeEntry> match)
        {
            foreach (InvokeEntry e in s_Invokes)
            {
                e.dead |= match(e);
            }
            s_Invokes.RemoveAll(e => e.dead);
        }

        // Each due invoke runs once per frame; a repeating one is then due again repeatRate later.
        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.dead || Time.time + 1e-5f < e.due)
                {
                    continue;
                }
                if (e.rate > 0f)
                {
                    e.due += e.rate;
                }
                else
                {
                    e.dead = true;
                }
                CallByName(e.owner, e.method, null, true);
            }
            s_Invokes.RemoveAll(e => e.dead);
        }
    }

    public static class Time
    {
        static double s_Time;

        public static float time => (float)s_Time;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // deltaTime is not capped in this stub. Unity clamps it to Time.maximumDeltaTime, so a
            // long host step here moves time, and WaitForSeconds waits, by the full scaled amount.
            deltaTime = dt * timeScale;
            s_Time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            s_Time = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}

// Stand-in for UnityEngine.Events (UnityEvent, UnityAction) (Unity is the host and is not rebuilt).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    // Keeps the runtime listeners; they are not serialized, so Instantiate does not copy them.
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> calls;

        private List<Delegate> Calls
        {
            get { return calls ??= new List<Delegate>(); }
        }

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                Calls.Add(call);
            }
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        // A snapshot: listeners added or removed during an Invoke take effect on the next one.
        protected IEnumerable<T> Snapshot<T>() where T : Delegate
        {
            if (calls == null || calls.Count == 0)
            {
                return Array.Empty<T>();
            }
            var copy = new T[calls.Count];
            for (int i = 0; i < copy.Length; i++)
            {
                copy[i] = (T)calls[i];
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }

        /// <summary>
        /// Only listeners added by AddListener run in this stub; Unity also invokes the persistent
        /// listeners set in the Inspector, before the runtime ones.
        /// </summary>
        public void Invoke()
        {
            foreach (var c in Snapshot<UnityAction>())
            {
                c();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var c in Snapshot<UnityAction<T0>>())
            {
                c(arg0);
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var c in Snapshot<UnityAction<T0, T1>>())
            {
                c(arg0, arg1);
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (var c in Snapshot<UnityAction<T0, T1, T2>>())
            {
                c(arg0, arg1, arg2);
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddCall(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            foreach (var c in Snapshot<UnityAction<T0, T1, T2, T3>>())
            {
                c(arg0, arg1, arg2, arg3);
            }
        }
    }
}

// Stand-in for UnityEngine.MonoBehaviour, Coroutine and the yield instructions (Unity is the host and is not rebuilt).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal string m_Method;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_WaitTime;
        internal int m_WaitFrame;
        internal bool m_Done;

        internal Coroutine()
        {
        }
    }

    // Messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) are found by reflection, private
    // ones included, and called by the Engine.
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r = Engine.CallByName(this, methodName, value, true);
            return r is IEnumerator e ? Engine.StartCoroutine(this, e, methodName) : null;
        }

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(c => c.m_Owner == this && c.m_Method == methodName);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(c => c == routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(c => c.m_Owner == this);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.CancelInvokes(i => i.owner == this && i.method == methodName);
        public bool IsInvoking(string methodName) => Engine.s_Invokes.Exists(i => i.owner == this && i.method == methodName);
    }
}

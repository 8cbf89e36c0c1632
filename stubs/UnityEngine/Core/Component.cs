// Stand-in for UnityEngine.Component and Behaviour (Unity is the host and is not rebuilt).
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        // Engine bookkeeping: Awake called, Start called, OnEnable called (and no OnDisable since).
        internal bool m_Awoken, m_Started, m_Live;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.m_Transform;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        // On an active scene object that had its Awake, enabling calls OnEnable and disabling calls OnDisable.
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (!m_Awoken || m_Destroyed || !m_GameObject.m_InScene || !m_GameObject.activeInHierarchy)
                {
                    return;
                }
                if (value && !m_Live)
                {
                    m_Live = true;
                    Engine.Call(this, "OnEnable");
                }
                else if (!value && m_Live)
                {
                    m_Live = false;
                    Engine.Call(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_Live;
    }
}

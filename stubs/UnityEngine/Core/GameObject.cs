// Stand-in for UnityEngine.GameObject (Unity is the host and is not rebuilt).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // While above zero, new GameObjects are prefab templates: not in the scene, they get no messages.
        internal static int s_TemplateDepth;
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;
        string m_Tag = "Untagged";

        public GameObject(string name) : this(name, typeof(Transform), s_TemplateDepth == 0)
        {
        }

        internal GameObject(string name, Type transformType, bool inScene)
        {
            m_Name = name;
            m_InScene = inScene;
            m_Transform = (Transform)Activator.CreateInstance(transformType, true);
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (inScene)
            {
                Engine.s_Objects.Add(this);
            }
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// The layer here takes any int, unlike Unity, which refuses a value outside 0 to 31 with
        /// an error.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted as a tag here, and null or empty becomes "Untagged", unlike
            // Unity, which throws for a tag that is not defined in the Tag Manager.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        public void SetActive(bool value)
        {
            // A destroyed object returns here without effect, unlike Unity, which throws
            // MissingReferenceException when SetActive is called on a destroyed GameObject.
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (m_InScene && now && !was)
            {
                Engine.Activate(this);
            }
            else if (m_InScene && was && !now)
            {
                Engine.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // Adds the required components first; on an active scene object the new one gets Awake and OnEnable at once.
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && t != componentType && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    SwapTransform();
                }
                return m_Transform;
            }
            Component c = AddRaw(componentType);
            if (m_InScene && activeInHierarchy)
            {
                Engine.Wake(c);
            }
            return c;
        }

        internal Component AddRaw(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Cloner.FillSerialized(c);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (m_InScene)
            {
                Engine.s_Components.Add(c);
            }
            return c;
        }

        // A RectTransform replaces the Transform, keeping its place in the hierarchy and its local pose.
        void SwapTransform()
        {
            Transform old = m_Transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = this;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            }
            rt.m_Children = old.m_Children;
            foreach (Transform child in rt.m_Children)
            {
                child.m_Parent = rt;
            }
            old.m_Children = new List<Transform>();
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            m_Components[0] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
            rt.localPosition = old.m_LocalPosition;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() => Cast<T>(Collect(typeof(T), 0, true));

        public T GetComponentInChildren<T>(bool includeInactive = false) => First<T>(Collect(typeof(T), 1, includeInactive));
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Cast<T>(Collect(typeof(T), 1, includeInactive));
        public T GetComponentInParent<T>(bool includeInactive = false) => First<T>(Collect(typeof(T), 2, includeInactive));

        static T First<T>(List<Component> list) => list.Count > 0 ? (T)(object)list[0] : default;
        static T[] Cast<T>(List<Component> list) => list.ConvertAll(c => (T)(object)c).ToArray();

        // where: 0 = this object, 1 = this and its children depth first, 2 = this and its parents.
        List<Component> Collect(Type type, int where, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Collect(type, where, includeInactive, list);
            return list;
        }

        void Collect(Type type, int where, bool includeInactive, List<Component> list)
        {
            if (includeInactive || where == 0 || activeInHierarchy)
            {
                foreach (Component c in m_Components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        list.Add(c);
                    }
                }
            }
            if (where == 1 && (includeInactive || activeInHierarchy))
            {
                foreach (Transform child in m_Transform.m_Children.ToArray())
                {
                    child.m_GameObject.Collect(type, 1, includeInactive, list);
                }
            }
            else if (where == 2 && m_Transform.m_Parent != null)
            {
                m_Transform.m_Parent.m_GameObject.Collect(type, 2, includeInactive, list);
            }
        }

        // Active scene objects by name, or by a path of names ("/Root/Child" starts at a root).
        public static GameObject Find(string name)
        {
            string first = name.TrimStart('/'), rest = null;
            int slash = first.IndexOf('/');
            if (slash >= 0)
            {
                rest = first.Substring(slash + 1);
                first = first.Substring(0, slash);
            }
            foreach (GameObject go in Engine.s_Objects.ToArray())
            {
                if (go.m_Destroyed || go.m_Name != first || !go.activeInHierarchy || (name.StartsWith("/") && go.m_Transform.m_Parent != null))
                {
                    continue;
                }
                Transform t = rest == null ? go.m_Transform : go.m_Transform.Find(rest);
                if (t != null && t.m_GameObject.activeInHierarchy)
                {
                    return t.m_GameObject;
                }
            }
            return null;
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}

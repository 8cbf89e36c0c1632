// Stand-in for UnityEngine.Transform and Space (Unity is the host and is not rebuilt).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        /// <summary>
        /// Unity also defines World = 0, which this stub leaves out, so Rotate's world branch is
        /// reached only through a cast such as (Space)0.
        /// </summary>
        Self = 1
    }

    // Local pose (position, rotation, scale) relative to the parent; world values are composed through the parents.
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();

        internal Transform()
        {
        }

        internal virtual Vector3 GetLocalPosition() => m_LocalPosition;
        internal virtual void SetLocalPosition(Vector3 value) => m_LocalPosition = value;

        internal virtual void CopyFrom(Transform src)
        {
            m_LocalPosition = src.m_LocalPosition;
            m_LocalRotation = src.m_LocalRotation;
            m_LocalScale = src.m_LocalScale;
        }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Set-only here; in Unity localEulerAngles can also be read.
        /// </summary>
        public Vector3 localEulerAngles
        {
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        // The diagonal of the world rotation-scale matrix with the world rotation taken out.
        public Vector3 lossyScale
        {
            get
            {
                Quaternion inv = Quaternion.Inverse(rotation);
                return new Vector3((inv * TransformVector(Vector3.right)).x, (inv * TransformVector(Vector3.up)).y,
                    (inv * TransformVector(Vector3.forward)).z);
            }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];

        public void SetParent(Transform parent, bool worldPositionStays) => SetParentCore(parent, worldPositionStays, true);

        // With worldPositionStays the world pose (and, as near as it goes, the world scale) is kept; activation
        // changes caused by the new parent send OnEnable/OnDisable (and Awake) when messages is set.
        internal void SetParentCore(Transform parent, bool worldPositionStays, bool messages)
        {
            if (IsNull(parent))
            {
                parent = null;
            }
            if (parent == m_Parent)
            {
                return;
            }
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (t == this)
                {
                    Debug.LogError("A transform can't be parented to itself or to one of its children.");
                    return;
                }
            }
            GameObject go = m_GameObject;
            bool was = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
            if (worldPositionStays)
            {
                rotation = wr;
                position = wp;
                m_LocalScale = parent == null ? ws : Div(ws, parent.lossyScale);
            }
            // Only activation messages are sent here; Unity also sends OnTransformParentChanged
            // and OnTransformChildrenChanged on a parent change, and this stub sends neither.
            if (messages && go.m_InScene)
            {
                bool now = go.activeInHierarchy;
                if (now && !was)
                {
                    Engine.Activate(go);
                }
                else if (was && !now)
                {
                    Engine.Deactivate(go);
                }
            }
        }

        // A child by name, or a path of names separated by '/'; inactive children included.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.m_Children.Find(c => c.m_GameObject.m_Name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            // With no parent nothing happens here, whereas Unity reorders a root transform among
            // its scene's root objects.
            if (m_Parent != null)
            {
                List<Transform> list = m_Parent.m_Children;
                list.Remove(this);
                list.Insert(Mathf.Clamp(index, 0, list.Count), this);
            }
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(dir, worldUp);
            }
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
            {
                m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            }
            else
            {
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + localPosition;
            return m_Parent == null ? q : m_Parent.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(m_LocalRotation) * (q - localPosition), m_LocalScale);
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public Vector3 TransformVector(Vector3 v)
        {
            Vector3 q = m_LocalRotation * Vector3.Scale(m_LocalScale, v);
            return m_Parent == null ? q : m_Parent.TransformVector(q);
        }

        static Vector3 Div(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);

        // Children in sibling order; like Unity's, the enumerator walks the live list by index.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
            {
                yield return m_Children[i];
            }
        }
    }
}

// Stand-in for UnityEngine.Object (null rule, Destroy, Instantiate, FindObjectsOfType) (Unity is the host and is not rebuilt).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal string m_Name = "";
        internal bool m_Destroyed;
        internal int m_Id = NewId();

        internal static int NewId() => ++s_NextId;

        public string name
        {
            // Neither reading nor writing the name checks m_Destroyed here, unlike Unity, which
            // throws MissingReferenceException when the name of a destroyed object is used.
            get { return this is Component c ? c.gameObject.m_Name : m_Name; }
            set
            {
                if (this is Component c)
                {
                    c.gameObject.m_Name = value;
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        public override int GetHashCode() => m_Id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Unity's null rule: a destroyed object compares equal to null and is false as a bool.
        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, false, default, default);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object =>
            Array.ConvertAll(FindObjectsOfType(typeof(T), includeInactive), o => (T)o);

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        // Scene objects only (no prefab templates or assets); inactive objects only when asked.
        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in Engine.s_Objects.ToArray())
            {
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    list.Add(go);
                }
                foreach (Component c in go.m_Components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        list.Add(c);
                    }
                }
            }
            return list.ToArray();
        }
    }

    // Instantiate: clones a whole GameObject tree (or an asset), copying what Unity serializes; references to objects
    // inside the cloned tree point at the clones.
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, bool hasPose, Vector3 pos, Quaternion rot)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                copy.m_Id = Object.NewId();
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(src, map, pairs);
            root.m_Name = src.m_Name + "(Clone)";
            foreach ((Component s, Component d) in pairs)
            {
                CopyFields(s, d, map);
            }
            Transform rt = root.transform;
            if (!Object.IsNull(parent))
            {
                rt.SetParentCore(parent, worldStays, false);
            }
            if (hasPose)
            {
                rt.position = pos;
                rt.rotation = rot;
            }
            if (root.activeInHierarchy)
            {
                Engine.Activate(root);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(src.m_Name, src.transform.GetType(), true);
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyFrom(src.transform);
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                Component c = go.AddRaw(src.m_Components[i].GetType());
                map[src.m_Components[i]] = c;
                pairs.Add((src.m_Components[i], c));
            }
            foreach (Transform child in src.transform.m_Children)
            {
                Transform ct = CloneTree(child.gameObject, map, pairs).transform;
                ct.m_Parent = go.transform;
                go.transform.m_Children.Add(ct);
            }
            return go;
        }

        static bool IsCore(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);

        // UnityEngine's own types: every instance field but [NonSerialized] ones and the engine's bookkeeping (the core
        // types' fields, rebuilt by the clone). Project types: the fields Unity serializes.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(ValueType) && !IsCore(t); t = t.BaseType)
            {
                bool engine = t.Assembly == s_Engine;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType)))
                    {
                        continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
            if (src is Behaviour b)
            {
                ((Behaviour)dst).m_Enabled = b.m_Enabled;
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
            {
                return null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object c) ? c : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Assembly == s_Engine))
            {
                return v;
            }
            if (v is Array a)
            {
                if (a.Rank != 1)
                {
                    return v;
                }
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList r = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    r.Add(CopyValue(e, map, depth));
                }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                return Activator.CreateInstance(t, v);
            }
            if (t.Assembly == typeof(object).Assembly || depth > 10)
            {
                return depth > 10 ? null : v;
            }
            object copy = t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null || t.GetConstructor(Fields, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // As Unity's serializer does for a new project component: null serialized fields of a string, list, array or
        // [Serializable] class type get an empty value (so a public UnityEvent field is never null).
        internal static void FillSerialized(object c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != s_Engine; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    Type ft = f.FieldType;
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        || ft.IsValueType || typeof(Object).IsAssignableFrom(ft) || !Serializable(ft) || f.GetValue(c) != null)
                    {
                        continue;
                    }
                    f.SetValue(c, ft == typeof(string) ? string.Empty : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0)
                        : Activator.CreateInstance(ft, true));
                }
            }
        }

        // What Unity serializes in a project type's field.
        static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Element(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Element(t.GetGenericArguments()[0]);
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            return (t.IsValueType && t.Assembly == s_Engine) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool Element(Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(t);
    }
}

// Stand-in for UnityEngine's physics (Physics, Collider, BoxCollider, Rigidbody, Collision): ray queries
// only, no simulation (Unity is the host and is not rebuilt).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        // Hits on the active, enabled colliders in the layer mask, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0
                    && c.Raycast(ray, out RaycastHit hit, maxDistance))
                {
                    hits.Add(hit);
                }
            }
            // Sorted nearest first, whereas Unity's RaycastAll returns its hits in no particular
            // order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        // The collider's volume as an axis-aligned local box (center, size) placed through the transform.
        protected virtual Vector3 LocalCenter => Vector3.zero;
        protected virtual Vector3 LocalSize => Vector3.zero;

        public Bounds bounds => WorldBox(transform, LocalCenter, LocalSize);

        // World axis-aligned bounds of a local box placed through a transform.
        internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            }
            return b;
        }

        // Slab test in local space; a ray starting inside the volume does not hit it (as in Unity).
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin);
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 lo = LocalCenter - LocalSize * 0.5f, hi = LocalCenter + LocalSize * 0.5f;
            float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, mn = { lo.x, lo.y, lo.z }, mx = { hi.x, hi.y, hi.z };
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(da[i]) < 1e-12f)
                {
                    if (oa[i] < mn[i] || oa[i] > mx[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (mn[i] - oa[i]) / da[i], t2 = (mx[i] - oa[i]) / da[i];
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    axis = i;
                }
                tFar = Mathf.Min(tFar, t2);
            }
            float dist = tNear * ray.direction.magnitude;
            if (axis < 0 || tNear < 0f || tNear > tFar || dist > maxDistance)
            {
                return false;
            }
            Vector3 s = t.lossyScale;
            float sign = (da[axis] > 0f ? -1f : 1f) * Mathf.Sign(axis == 0 ? s.x : axis == 1 ? s.y : s.z);
            Vector3 n = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
            hitInfo = new RaycastHit { point = ray.GetPoint(dist), normal = (t.rotation * (n * sign)).normalized, distance = dist, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        protected override Vector3 LocalCenter => center;
        protected override Vector3 LocalSize => size;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float mass = 1f;
        /// <summary>
        /// Only stored: nothing applies gravity or moves the body by velocity, whereas Unity
        /// simulates a non-kinematic Rigidbody on each physics step.
        /// </summary>
        public Vector3 velocity;
    }

    // Only a host sends collision messages: new Collision(otherCollider) passed to OnCollisionEnter etc.
    public class Collision
    {
        public Collision(Collider other, Vector3 relativeVelocity = default)
        {
            collider = other;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }
}

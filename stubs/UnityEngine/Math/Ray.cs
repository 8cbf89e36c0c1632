// Stand-in for UnityEngine.Ray and UnityEngine.RaycastHit (Unity is the host and is not rebuilt).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin
        {
            get => m_Origin;
        }

        public Vector3 direction
        {
            get => m_Direction;
        }

        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        /// <summary>
        /// Settable in this stub, unlike Unity, where a hit's collider is read-only.
        /// </summary>
        public Collider collider { get; set; }
    }
}

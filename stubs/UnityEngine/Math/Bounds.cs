// Stand-in for UnityEngine.Bounds (Unity is the host and is not rebuilt).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        /// <summary>
        /// Get-only here; in Unity center and size can also be set.
        /// </summary>
        public Vector3 center
        {
            get => m_Center;
        }

        public Vector3 size
        {
            get => m_Extents * 2f;
        }

        public Vector3 min
        {
            get => m_Center - m_Extents;
        }

        public Vector3 max
        {
            get => m_Center + m_Extents;
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = (max - min) * 0.5f;
            m_Center = min + m_Extents;
        }

        public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));

        public void Encapsulate(Bounds b)
        {
            Encapsulate(b.min);
            Encapsulate(b.max);
        }

        public void Expand(float amount) => m_Extents += new Vector3(amount, amount, amount) * 0.5f;
    }
}

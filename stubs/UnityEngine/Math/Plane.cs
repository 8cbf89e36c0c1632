// Stand-in for UnityEngine.Plane (Unity is the host and is not rebuilt).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Plane
    {
        private Vector3 m_Normal;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
        }

        public Vector3 normal
        {
            get => m_Normal;
        }
    }
}

// Stand-in for UnityEngine.Camera (Unity is the host and is not rebuilt): a perspective or orthographic
// projection over Screen.width/height; screen origin bottom-left, looking along transform.forward.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        public int cullingMask = -1;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // First enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public Rect pixelRect
        {
            get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        }

        /// <summary>
        /// Computed from pixelRect on every read and cannot be set, whereas Unity's aspect can be
        /// assigned and keeps that value until ResetAspect.
        /// </summary>
        public float aspect => pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f;

        // Half extents of the view at distance 1 (perspective) or of the view volume (orthographic).
        Vector2 HalfExtents()
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        Vector3 ToLocal(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);

        Vector3 ToWorld(Vector3 local) => transform.position + transform.rotation * local;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = ToLocal(position);
            Vector2 h = HalfExtents();
            float d = orthographic ? 1f : l.z;
            return new Vector3((l.x / (d * h.x) + 1f) * 0.5f, (l.y / (d * h.y) + 1f) * 0.5f, l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 h = HalfExtents();
            float d = orthographic ? 1f : position.z;
            return ToWorld(new Vector3((position.x * 2f - 1f) * h.x * d, (position.y * 2f - 1f) * h.y * d, position.z));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        // The ray starts on the near plane, as in Unity.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, dir);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}

// Stand-in for UnityEngine.Canvas, RenderMode and GraphicRaycaster (Unity is the host and is not rebuilt).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    // A root canvas in a screen-space mode drives its own RectTransform to cover the screen.
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public float planeDistance = 100f;
        public int sortingOrder;
        public float scaleFactor = 1f;

        public bool isRootCanvas
        {
            get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; }
        }

        private void OnEnable()
        {
            DriveRootRect();
        }

        private void Update()
        {
            DriveRootRect();
        }

        internal void DriveRootRect()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || renderMode == RenderMode.WorldSpace || !isRootCanvas)
            {
                return;
            }
            float s = scaleFactor > 0f ? scaleFactor : 1f;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
            Camera cam = worldCamera;
            if (renderMode == RenderMode.ScreenSpaceCamera && cam != null)
            {
                // Placed planeDistance in front of the camera, scaled so the screen fills the view.
                float viewHeight = cam.orthographic ? 2f * cam.orthographicSize
                    : 2f * planeDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                float k = viewHeight / Screen.height * s;
                rt.position = cam.transform.position + cam.transform.forward * planeDistance;
                rt.rotation = cam.transform.rotation;
                rt.localScale = new Vector3(k, k, k);
            }
            else
            {
                rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                rt.rotation = Quaternion.identity;
                rt.localScale = new Vector3(s, s, s);
            }
        }
    }
}

namespace UnityEngine.UI
{
    // Without a renderer no graphic is ever hit, so Raycast appends nothing.
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects
        {
            None = 0
        }

        public bool ignoreReversedGraphics = true;
        public BlockingObjects blockingObjects = BlockingObjects.None;

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
        }
    }
}

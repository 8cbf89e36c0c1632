// Stand-in for Wacki's laser pointer input module (Vive controllers on world-space canvases).
using UnityEngine;
using UnityEngine.EventSystems;

namespace Wacki
{
    // The stand-in has no renderer, so the lasers hit no UI and a pass of Process sends no pointer events.
    public class LaserPointerInputModule : BaseInputModule
    {
        // Camera the lasers raycast the canvases with; made on first need, disabled (it renders nothing).
        public Camera UICamera;

        public override void Process()
        {
        }

        public void AdaptCanvasToViveVR(Canvas canvas)
        {
            if (UICamera == null)
            {
                GameObject go = new GameObject("UI Camera");
                go.transform.SetParent(transform, false);
                UICamera = go.AddComponent<Camera>();
                UICamera.enabled = false;
            }
            canvas.worldCamera = UICamera;
        }
    }
}

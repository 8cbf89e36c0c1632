/*
 * Zooms by sliding the camera holder along its line to the viewpoint focus while keeping its
 * direction. UpdateZoom takes a relative step, then EnsureCorrectLimits clamps the distance into
 * the viewpoint's min–max range and shows feedback. SetZoomPerc places the holder directly at a
 * fraction of that range, with no feedback.
 */
using UnityEngine;

public class VPZoomMoveInOut : VPZoomHandler {
    
    /// <summary>
    /// A delta of 1 asks for a move of 1.2 times the min–max range.
    /// </summary>
    private static float percZoomPerScreenSpread = 1.2f;
    private Transform focus;

    public override void Init(Viewpoint view) {
        myViewpoint = view;
        focus = myViewpoint.cameraFocus;
    }
    public override void UpdateZoom(float delta) {
        // For example, with min 2, max 10 and delta 0.1, the step is 8 × 1.2 × 0.1 = 0.96 toward
        // the focus, before clamping.
        float distRange = myViewpoint.maxObservationDistance - myViewpoint.minObservationDistance;
        // A positive delta moves toward the focus. A step bigger than the current distance stops
        // short of the focus instead of passing it, on the side the camera was.
        float step = Mathf.Min(distRange * percZoomPerScreenSpread * delta, Vector3.Distance(MainCameraManager.camHolderTransform.position, focus.position) * 0.99f);
        MainCameraManager.camHolderTransform.position = 
            MainCameraManager.camHolderTransform.position - 
            (MainCameraManager.camHolderTransform.position - focus.position).normalized * step;
        EnsureCorrectLimits();
    }

    public override void SetZoomPerc(float perc) {
        // perc is clamped to 0–1. For example, with a range of 2 to 10, a perc of 0.5 gives a
        // distance of 6.
        float dist = myViewpoint.minObservationDistance + (myViewpoint.maxObservationDistance - myViewpoint.minObservationDistance) * Mathf.Clamp01(perc);
        MainCameraManager.camHolderTransform.position =
            focus.position + (MainCameraManager.camHolderTransform.position - focus.position).normalized * dist;
    }

    private void EnsureCorrectLimits() {
        // Clamping keeps the holder's direction from the focus and changes only its distance.
        if (Vector3.Distance(MainCameraManager.camHolderTransform.position, focus.position) > myViewpoint.maxObservationDistance) {
            MainCameraManager.camHolderTransform.position = focus.position + (MainCameraManager.camHolderTransform.position - focus.position).normalized * myViewpoint.maxObservationDistance;
            MainCameraManager.ShowVisualFeedback(MainCameraManager.VisualFeedbackType.LIMITED_ZOOM_OUT);
        } else if (Vector3.Distance(MainCameraManager.camHolderTransform.position, focus.position) < myViewpoint.minObservationDistance) {
            MainCameraManager.camHolderTransform.position = focus.position + (MainCameraManager.camHolderTransform.position - focus.position).normalized * myViewpoint.minObservationDistance;
            MainCameraManager.ShowVisualFeedback(MainCameraManager.VisualFeedbackType.LIMITED_ZOOM_IN);
        }
    }
}

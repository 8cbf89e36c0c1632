/*
 * Orbits the camera holder around the viewpoint focus from a screen-fraction drag. A horizontal
 * drag turns the holder about the world up axis, and a vertical drag tilts it about its own right
 * axis. For each axis the code measures the current angle, adds the requested change and trims the
 * change to the viewpoint's limits. It shows limit feedback whenever it trims.
 */
using UnityEngine;
using UnityEngine.UI;

public class VPRotationHoverFocus : VPRotationHandler {

    private Transform focus;
    /// <summary>
    /// A full-screen horizontal drag turns 360 degrees, and a full-screen vertical drag tilts 180
    /// degrees.
    /// </summary>
    private float rotAngleFor1ScreenX = 360;
    private float rotAngleFor1ScreenY = 180;

    public override void Init(Viewpoint view) {
        myViewpoint = view;
        focus = myViewpoint.cameraFocus;
    }
    public override void Rotate(Vector2 screenPercDelta) {
        Vector3 camPos = MainCameraManager.camHolderTransform.position;
        Vector3 focusPos = myViewpoint.cameraFocus.position;
        Vector3 initCamPos = myViewpoint.initCameraPosition.position;
        Vector3 initFocusPos = myViewpoint.initCameraFocus.position;
        camPos.y = 0;
        focusPos.y = 0;
        initCamPos.y = 0;
        initFocusPos.y = 0;
        //right rotation (x-axis)
        float currentRot = Vector3.Angle(initCamPos - initFocusPos, camPos - focusPos);
        if (Vector3.Cross(initCamPos - initFocusPos, camPos - focusPos).y > 0) {
            currentRot = -currentRot;
        }
        float delta = -screenPercDelta.x * rotAngleFor1ScreenX;
        //limit rotation if above max rotation
        if (myViewpoint.maxRotationX < 180 && delta + currentRot > myViewpoint.maxRotationX) {
            delta = myViewpoint.maxRotationX - currentRot;
            MainCameraManager.ShowVisualFeedback(MainCameraManager.VisualFeedbackType.LIMITED_ROTATION_RIGHT);
        }
        //limit rotation if below min rotation
        if (myViewpoint.minRotationX > -180 && delta + currentRot < myViewpoint.minRotationX) {
            delta = myViewpoint.minRotationX - currentRot;
            MainCameraManager.ShowVisualFeedback(MainCameraManager.VisualFeedbackType.LIMITED_ROTATION_LEFT);
        }
        MainCameraManager.camHolderTransform.RotateAround(focus.position, -(Vector3.up), delta);

        //up rotation (y-axis)
        currentRot = Vector3.Angle(MainCameraManager.camHolderTransform.up, Vector3.up);
        if (Vector3.Angle(Vector3.Cross(MainCameraManager.camHolderTransform.up, Vector3.up), MainCameraManager.camHolderTransform.right) < 90) {
            currentRot = -currentRot;
        }
        delta = -screenPercDelta.y * rotAngleFor1ScreenY;

        //limit rotation if above max rotation
        if (delta + currentRot > myViewpoint.maxRotationY) {
            delta = myViewpoint.maxRotationY - currentRot;
            MainCameraManager.ShowVisualFeedback(MainCameraManager.VisualFeedbackType.LIMITED_ROTATION_UP);
        }
        //limit rotation if below min rotation
        if (delta + currentRot < myViewpoint.minRotationY) {
            delta = myViewpoint.minRotationY - currentRot;
            MainCameraManager.ShowVisualFeedback(MainCameraManager.VisualFeedbackType.LIMITED_ROTATION_DOWN);
        }
        MainCameraManager.camHolderTransform.RotateAround(focus.position, MainCameraManager.camHolderTransform.right, delta);
    }
}

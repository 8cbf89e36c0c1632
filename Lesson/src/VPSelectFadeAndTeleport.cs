/*
 * Moves the camera to a viewpoint's stored start position, either by fading to black, jumping and
 * fading back, or by jumping at once. TweenCameraToViewpoint starts the fade coroutine by name,
 * and WasUnselected stops it by the same name and clears the panel if it stopped mid-fade.
 * FinishTeleport places the holder and the focus, aims the holder at the focus unless the VR
 * orientation is kept, and moves a parent or grandparent named "[CameraRig]" to the viewpoint's
 * floor pose.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class VPSelectFadeAndTeleport : VPSelectHandler {

    /// <summary>
    /// The fade to black lasts 0.6 s and the fade back lasts 0.4 s.
    /// </summary>
    private float blinkDownTime = 0.6f;
    private float blinkUpTime = 0.4f;
    private float tweenDistanceTolerance = 0.01f;
    /// <summary>
    /// This is true while the fade panel is in use, so WasUnselected knows it must reset the panel.
    /// </summary>
    private bool blinking;
    private GameObject fadeGO;
    private Image fade;
    /// <summary>
    /// When this is true in real VR (not mock VR), FinishTeleport leaves the holder's rotation
    /// unchanged.
    /// </summary>
    public bool keepOrientationInVR;

    public override void Init(Viewpoint view) {
        myViewpoint = view;
    }
    public override void TweenCameraToViewpoint(bool instantaneous) {
        if (instantaneous) {
            FinishTeleport();
        } else {
            StartCoroutine("TweenFadeCamera");
        }
    }
    public void WasUnselected() {
        // Stopping the coroutine by its string name works because it was started with the same
        // string.
        StopCoroutine("TweenFadeCamera");
        if (blinking && fadeGO != null && fade != null) {
            fade.color = new Color(0, 0, 0, 0);
            fadeGO.SetActive(false);
            blinking = false;
        }
    }
    private IEnumerator TweenFadeCamera() {
        // When both positions are already within 0.01 of their targets, the coroutine jumps
        // without fading.
        if (Vector3.Distance(MainCameraManager.camHolderTransform.position, myViewpoint.initCameraPosition.position) < tweenDistanceTolerance
            && Vector3.Distance(myViewpoint.cameraFocus.position, myViewpoint.initCameraFocus.position) < tweenDistanceTolerance) {
            FinishTeleport();
            yield break;
        } else {
            blinking = true;

            MainCameraManager.LockCameraABit();
            fadeGO = MainCameraManager.GetVisualFeedbackGO(MainCameraManager.VisualFeedbackType.FADEOUT_PANEL);
            // If there is no panel with an Image, the teleport happens at once with no fade.
            if (fadeGO == null || fadeGO.GetComponent<Image>() == null) {
                FinishTeleport();
                yield break;
            }
            fade = fadeGO.GetComponent<Image>();
            fade.color = new Color(0, 0, 0, 0);
            fadeGO.SetActive(true);
            float tween = blinkDownTime;
            while (tween > 0) {
                yield return null;
                tween -= Time.deltaTime;
                if (tween < 0) {
                    break;
                }
                // Alpha is perc × 1.2, capped at 1, so the screen is fully black from about 83% of
                // the time onward. For example, after 0.5 s perc is 0.83 and alpha is 1.
                float perc = 1 - (tween / blinkDownTime);
                fade.color = new Color(0, 0, 0, Mathf.Min(1, perc * 1.2f));
                MainCameraManager.LockCameraABit();
            }
            // The jump happens while the screen is black, between the two fades.
            FinishTeleport();
            tween = blinkUpTime;
            while (tween > 0) {
                yield return null;
                tween -= Time.deltaTime;
                if (tween < 0) {
                    break;
                }
                float perc = 1 - (tween / blinkUpTime);
                fade.color = new Color(0, 0, 0, 1 - perc);
                MainCameraManager.LockCameraABit();
            }
            // The loop breaks before alpha reaches 0, so this line finishes the fade.
            fade.color = new Color(0, 0, 0, 0);
            fadeGO.SetActive(false);
            blinking = false;
        }
    }
    private void FinishTeleport() {
        MainCameraManager.camHolderTransform.position = myViewpoint.initCameraPosition.position;
        myViewpoint.cameraFocus.position = myViewpoint.initCameraFocus.position;

        //set rig position, but keep camera height the same
        Vector3 rigTargetPos = myViewpoint.cameraFocus.position;
        rigTargetPos.y = MainCameraManager.camHolderTransform.position.y;
        
        // The holder is aimed at the focus except in real VR when keepOrientationInVR is set.
        if (!InterfaceInitializer.inVR || InterfaceInitializer.mockVR || !keepOrientationInVR) {
            MainCameraManager.camHolderTransform.LookAt(myViewpoint.cameraFocus.position);
        }
        // Quick fix for mock mode
        if (MainCameraManager.mainCam.transform.parent.gameObject.name == "[CameraRig]") {
            MainCameraManager.mainCam.transform.parent.position = myViewpoint.vrFloorPos.position;
            MainCameraManager.mainCam.transform.parent.LookAt(myViewpoint.vrFloorPos.position + myViewpoint.vrFloorPos.forward, Vector3.up);
        }

        // Quick fix manager for inner [CameraRig] when ARI has built in cameraRig
        if (MainCameraManager.mainCam.transform.parent.parent != null && MainCameraManager.mainCam.transform.parent.parent.gameObject.name == "[CameraRig]") {
            MainCameraManager.mainCam.transform.parent.parent.position = myViewpoint.vrFloorPos.position;
            MainCameraManager.mainCam.transform.parent.parent.LookAt(myViewpoint.vrFloorPos.position + myViewpoint.vrFloorPos.forward, Vector3.up);
        }
    }
}

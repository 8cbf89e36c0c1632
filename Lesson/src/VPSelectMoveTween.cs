/*
 * Moves the camera holder and the viewpoint focus in a straight line to the viewpoint's stored
 * positions over moveTime seconds, aiming the holder at the focus every frame. When asked for an
 * instantaneous move, it jumps there at once instead. The coroutine is started and stopped by its
 * string name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VPSelectMoveTween : VPSelectHandler {

    float moveTime = 0.4f;

    public override void Init(Viewpoint view) {
        myViewpoint = view;
    }
    public override void TweenCameraToViewpoint(bool instantaneous) {
        if (instantaneous) {
            MainCameraManager.camHolderTransform.position = myViewpoint.initCameraPosition.position;
            myViewpoint.cameraFocus.position = myViewpoint.initCameraFocus.position;
            MainCameraManager.camHolderTransform.LookAt(myViewpoint.cameraFocus.position);
        } else {
            StartCoroutine("TweenCameraPosition");
        }
    }

    public void WasUnselected() {
        StopCoroutine("TweenCameraPosition");
    }

    private IEnumerator TweenCameraPosition() {
        MainCameraManager.LockCameraABit();
        // When there is a previous selection, the focus starts from that selection's focus
        // position, so the glide begins from where the last viewpoint was looking. Otherwise it
        // starts at the target focus.
        if (MainCameraManager.instance.PreviousSelection() != null) {
            myViewpoint.cameraFocus.position = MainCameraManager.instance.PreviousSelection().cameraFocus.position;
        } else {
            myViewpoint.cameraFocus.position = myViewpoint.initCameraFocus.position;
        }
        Vector3 initCamPos = MainCameraManager.camHolderTransform.position;
        Vector3 initFocusPos = myViewpoint.cameraFocus.position;
        float tween = moveTime;
        while (tween > 0) {
            yield return null;
            tween -= Time.deltaTime;
            if (tween < 0) {
                break;
            }
            // This is a linear blend; for example, with moveTime 0.4 and 0.1 s elapsed, perc is
            // 0.25.
            float perc = 1 - (tween / moveTime);
            MainCameraManager.camHolderTransform.position = initCamPos + (myViewpoint.initCameraPosition.position - initCamPos) * perc;
            myViewpoint.cameraFocus.position = initFocusPos + (myViewpoint.initCameraFocus.position - initFocusPos) * perc;
            MainCameraManager.camHolderTransform.LookAt(myViewpoint.cameraFocus.position);
            MainCameraManager.LockCameraABit();
        }
        // The loop exits before perc reaches 1, so this snaps to the exact targets.
        MainCameraManager.camHolderTransform.position = myViewpoint.initCameraPosition.position;
        myViewpoint.cameraFocus.position = myViewpoint.initCameraFocus.position;
        MainCameraManager.camHolderTransform.LookAt(myViewpoint.cameraFocus.position);
    }
}

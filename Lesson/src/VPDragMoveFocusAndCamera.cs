/*
 * Moves a viewpoint's camera focus in response to screen-fraction drags, and moves the camera
 * holder by the same offset, while keeping the focus inside an allowed line segment, rectangle or
 * box. A Setup method chooses the area type, stores its geometry and builds a hidden wireframe of
 * LineRenderer objects. Init should run before that call, because the wireframe width comes from
 * the viewpoint. Drag shows the wireframe and dispatches to the matching DragAlong method, and
 * Update hides the wireframe once drags stop. LimitTargetToLineSegment is the shared clamp used
 * both by the drags and by GetClosesPositionWithinBounds.
 */
using System.Linq;
using UnityEngine;

public class VPDragMoveFocusAndCamera : VPDragHandler {
    
    private Transform focus;
    /// <summary>
    /// This is the number of seconds the wireframe stays visible after the latest Drag call.
    /// Because it is static, every instance shares it.
    /// </summary>
    private static float feedbackLiveTime = 0.2f;
    /// <summary>
    /// Init replaces this default with 2% of the viewpoint's minimum observation distance; for
    /// example, a minimum of 5 gives a width of 0.1.
    /// </summary>
    private float feedbackLineSize = 0.01f;
    private GameObject allowedAreaFeedback;
    /// <summary>
    /// This holds the Time.time value after which Update hides the wireframe.
    /// </summary>
    private float shutoffFeedbackTime;

    private enum DragAreaType {LINEAR, PLANE, VOLUME, NONE};
    /// <summary>
    /// The type stays NONE until a Setup call. In that state Drag moves nothing, and
    /// GetClosesPositionWithinBounds returns its input unchanged.
    /// </summary>
    private DragAreaType areaType = DragAreaType.NONE;

    //Limting area definition 
    private Vector3 pointA, pointB;
    /// <summary>
    /// This is the distance from pointA to pointB. It also scales how far a full-screen drag moves
    /// the focus.
    /// </summary>
    private float lineSize;
    private Plane dragPlane;
    /// <summary>
    /// The plane and volume axes are stored as given, without normalizing. LimitTargetToLineSegment
    /// scales each axis by its size, so the axes need unit length for the sizes to be in world
    /// units.
    /// </summary>
    private Vector3 planDir1, planDir2;
    private Vector3 dragPlaneCenter;
    private float planSize1, planSize2;
    private Vector3 volDir1, volDir2, volDir3, volCenter;
    private float volSize1, volSize2, volSize3;

    public override void Init(Viewpoint view) {
        myViewpoint = view;
        // This is the viewpoint's own focus transform, so moving it here moves the viewpoint's
        // focus.
        focus = myViewpoint.cameraFocus;
        feedbackLineSize = myViewpoint.minObservationDistance * 0.02f;
    }

    public override void Drag(Vector2 screenPercDelta) {
        // Each call shows the wireframe again and pushes the shutoff time later, which keeps it
        // visible through a continuous drag.
        if (allowedAreaFeedback != null) {
            allowedAreaFeedback.SetActive(true);
            shutoffFeedbackTime = Time.time + feedbackLiveTime;
        }
        if (areaType == DragAreaType.LINEAR) {
            DragAlongLine(screenPercDelta);
        } else if (areaType == DragAreaType.PLANE) {
            DragAlongPlane(screenPercDelta);
        } else if (areaType == DragAreaType.VOLUME) {
            DragAlongVolume(screenPercDelta);
        }
    }

    void Update() {
        // This hides the wireframe feedbackLiveTime seconds after the last Drag call. The
        // activeInHierarchy check stops it from calling SetActive every frame.
        if (allowedAreaFeedback != null && allowedAreaFeedback.activeInHierarchy && Time.time > shutoffFeedbackTime) {
            allowedAreaFeedback.SetActive(false);
        }
    }

    /// <summary>
    /// Builds a two-point LineRenderer under the parent on the named layer. LineRenderer positions
    /// default to world space, so putting the object at the parent's origin does not shift p1 or
    /// p2. Each line gets its own copy of the loaded material.
    /// </summary>
    public static GameObject CreateLineFeedbackGO(Vector3 p1, Vector3 p2, Transform parent, float lineSize, string layer = "FeedbackCamera") {
        GameObject lineGO = new GameObject("FeedbackDragLine");
        lineGO.layer = LayerMask.NameToLayer(layer);
        lineGO.transform.parent = parent;
        lineGO.transform.localPosition = Vector3.zero;
        LineRenderer line = lineGO.AddComponent<LineRenderer>();
        line.startWidth = lineSize;
        line.endWidth = lineSize;
        line.material = new Material(Resources.Load<Material>("Style-default/DragLineFeedbackMaterial")); ;
        line.positionCount = 2;
        line.SetPosition(0, p1);
        line.SetPosition(1, p2);
        return lineGO;
    }

    public void SetupDragLine(Vector3 center, Vector3 direction, float size) {
        areaType = DragAreaType.LINEAR;
        // For example, center (0,0,0), direction (0,0,2) and size 4 give pointA (0,0,2) and pointB
        // (0,0,-2).
        pointA = center + direction.normalized * size * 0.5f;
        pointB = center + direction.normalized * size * -0.5f;
        allowedAreaFeedback = CreateLineFeedbackGO(pointA, pointB, this.gameObject.transform, feedbackLineSize);
        allowedAreaFeedback.SetActive(false);
        lineSize = Vector3.Distance(pointA, pointB);
    }

    private void DragAlongLine(Vector2 screenPercDelta) {
        // The focus moves opposite to the drag along the holder's up and right axes. The move is
        // scaled by the segment length, so a drag of 0.5 of the screen asks for half the segment.
        Vector3 target = focus.position - MainCameraManager.camHolderTransform.up * screenPercDelta.y * lineSize;
        target -= MainCameraManager.camHolderTransform.right * screenPercDelta.x * lineSize;
        target = Math3D.ProjectQintoAB(target, pointA, pointB);
        target = LimitTargetToLineSegment(target, (pointA + pointB) * 0.5f, (pointB - pointA).normalized, lineSize);
        Vector3 delta = target - focus.position;
        focus.position = target;
        // The holder moves by the same delta as the focus, which keeps the camera's offset from
        // the focus unchanged.
        MainCameraManager.camHolderTransform.position += delta;
        MainCameraManager.ShowVisualFeedback(MainCameraManager.VisualFeedbackType.FOCUS_POSITION,
            MainCameraManager.visualFeedbackShutoffTime * 2);
    }

    public void SetupDragPlane(Vector3 center, Vector3 dir1, float size1, Vector3 dir2, float size2) {
        areaType = DragAreaType.PLANE;
        allowedAreaFeedback = new GameObject("FeedbackDragPlane");
        allowedAreaFeedback.transform.parent = this.gameObject.transform;
        allowedAreaFeedback.transform.localPosition = Vector3.zero;
        // The corners go around the rectangle in order: (−d1,+d2), (+d1,+d2), (+d1,−d2),
        // (−d1,−d2). This order lets the four lines below form its outline.
        Vector3 p1 = center - dir1 * size1 * 0.5f + dir2 * size2 * 0.5f;
        Vector3 p2 = center + dir1 * size1 * 0.5f + dir2 * size2 * 0.5f;
        Vector3 p3 = center + dir1 * size1 * 0.5f - dir2 * size2 * 0.5f;
        Vector3 p4 = center - dir1 * size1 * 0.5f - dir2 * size2 * 0.5f;
        CreateLineFeedbackGO(p1, p2, allowedAreaFeedback.transform, feedbackLineSize);
        CreateLineFeedbackGO(p2, p3, allowedAreaFeedback.transform, feedbackLineSize);
        CreateLineFeedbackGO(p3, p4, allowedAreaFeedback.transform, feedbackLineSize);
        CreateLineFeedbackGO(p4, p1, allowedAreaFeedback.transform, feedbackLineSize);
        allowedAreaFeedback.SetActive(false);
        // The normal is the cross product of dir1 and dir2, so the two axes must not be parallel.
        dragPlane = new Plane(Vector3.Cross(dir1, dir2).normalized, center);
        planDir1 = dir1;
        planDir2 = dir2;
        planSize1 = size1;
        planSize2 = size2;
        dragPlaneCenter = center;
    }

    private void DragAlongPlane(Vector2 screenPercDelta) {
        // The drag is scaled by the longer side, so a full-screen drag can cross the whole
        // rectangle.
        Vector3 target = focus.position - MainCameraManager.camHolderTransform.up * screenPercDelta.y * Mathf.Max(planSize1, planSize2);
        target -= MainCameraManager.camHolderTransform.right * screenPercDelta.x * Mathf.Max(planSize1, planSize2);
        target = Math3D.ProjectPointOnPlane(dragPlane.normal, dragPlaneCenter, target);
        // Each clamp shifts the point only along an axis that lies in the plane, so the point
        // stays on the plane after the projection above.
        target = LimitTargetToLineSegment(target, dragPlaneCenter, planDir1, planSize1);
        target = LimitTargetToLineSegment(target, dragPlaneCenter, planDir2, planSize2);
        Vector3 delta = target - focus.position;
        focus.position = target;
        MainCameraManager.camHolderTransform.position += delta;
        MainCameraManager.ShowVisualFeedback(MainCameraManager.VisualFeedbackType.FOCUS_POSITION,
            MainCameraManager.visualFeedbackShutoffTime * 2);
    }

    public void SetupDragVolume(Vector3 center, Vector3 dir1, float size1, Vector3 dir2, float size2, Vector3 dir3, float size3) {
        areaType = DragAreaType.VOLUME;
        allowedAreaFeedback = new GameObject("FeedbackDragPlane");
        allowedAreaFeedback.transform.parent = this.gameObject.transform;
        allowedAreaFeedback.transform.localPosition = Vector3.zero;
        // Corners p1 to p4 form the face at +dir3, and p5 to p8 form the face at −dir3 in the same
        // corner order. The twelve lines are the two face outlines plus four edges that join
        // matching corners.
        Vector3 p1 = center - dir1 * size1 * 0.5f + dir2 * size2 * 0.5f + dir3 * size3 * 0.5f;
        Vector3 p2 = center + dir1 * size1 * 0.5f + dir2 * size2 * 0.5f + dir3 * size3 * 0.5f;
        Vector3 p3 = center + dir1 * size1 * 0.5f - dir2 * size2 * 0.5f + dir3 * size3 * 0.5f;
        Vector3 p4 = center - dir1 * size1 * 0.5f - dir2 * size2 * 0.5f + dir3 * size3 * 0.5f;
        Vector3 p5 = center - dir1 * size1 * 0.5f + dir2 * size2 * 0.5f - dir3 * size3 * 0.5f;
        Vector3 p6 = center + dir1 * size1 * 0.5f + dir2 * size2 * 0.5f - dir3 * size3 * 0.5f;
        Vector3 p7 = center + dir1 * size1 * 0.5f - dir2 * size2 * 0.5f - dir3 * size3 * 0.5f;
        Vector3 p8 = center - dir1 * size1 * 0.5f - dir2 * size2 * 0.5f - dir3 * size3 * 0.5f;
        CreateLineFeedbackGO(p1, p2, allowedAreaFeedback.transform, feedbackLineSize);
        CreateLineFeedbackGO(p2, p3, allowedAreaFeedback.transform, feedbackLineSize);
        CreateLineFeedbackGO(p3, p4, allowedAreaFeedback.transform, feedbackLineSize);
        CreateLineFeedbackGO(p4, p1, allowedAreaFeedback.transform, feedbackLineSize);

        CreateLineFeedbackGO(p5, p6, allowedAreaFeedback.transform, feedbackLineSize);
        CreateLineFeedbackGO(p6, p7, allowedAreaFeedback.transform, feedbackLineSize);
        CreateLineFeedbackGO(p7, p8, allowedAreaFeedback.transform, feedbackLineSize);
        CreateLineFeedbackGO(p8, p5, allowedAreaFeedback.transform, feedbackLineSize);

        CreateLineFeedbackGO(p1, p5, allowedAreaFeedback.transform, feedbackLineSize);
        CreateLineFeedbackGO(p2, p6, allowedAreaFeedback.transform, feedbackLineSize);
        CreateLineFeedbackGO(p3, p7, allowedAreaFeedback.transform, feedbackLineSize);
        CreateLineFeedbackGO(p4, p8, allowedAreaFeedback.transform, feedbackLineSize);

        allowedAreaFeedback.SetActive(false);
        volDir1 = dir1;
        volDir2 = dir2;
        volDir3 = dir3;
        volSize1 = size1;
        volSize2 = size2;
        volSize3 = size3;
        volCenter = center;
    }

    private void DragAlongVolume(Vector2 screenPercDelta) {
        Vector3 target = focus.position - MainCameraManager.camHolderTransform.up * screenPercDelta.y * Mathf.Max(volSize1, volSize2, volSize3);
        target -= MainCameraManager.camHolderTransform.right * screenPercDelta.x * Mathf.Max(volSize1, volSize2, volSize3);
        // There is no projection step here. Clamping along each of the three axes bounds the
        // target to the box when the axes are mutually orthogonal.
        target = LimitTargetToLineSegment(target, volCenter, volDir1, volSize1);
        target = LimitTargetToLineSegment(target, volCenter, volDir2, volSize2);
        target = LimitTargetToLineSegment(target, volCenter, volDir3, volSize3);
        Vector3 delta = target - focus.position;
        focus.position = target;
        MainCameraManager.camHolderTransform.position += delta;
        MainCameraManager.ShowVisualFeedback(MainCameraManager.VisualFeedbackType.FOCUS_POSITION,
            MainCameraManager.visualFeedbackShutoffTime * 2);
    }

    /// <summary>Checks target against a liine segment</summary>
    public static Vector3 LimitTargetToLineSegment(Vector3 target, Vector3 center, Vector3 direction, float size, bool showFeedback = true) {
        // The ends p1 and p2 sit at ±size/2 from the center. A projection that lies between them
        // is within size of both ends, so the test fires only when the projection lies beyond one
        // end.
        Vector3 projectionTarget = Math3D.ProjectQintoAB(target, center, center + direction * size);
        Vector3 p1 = center + direction * size * 0.5f;
        Vector3 p2 = center - direction * size * 0.5f;
        if (Vector3.Distance(projectionTarget, p1) > size || Vector3.Distance(projectionTarget, p2) > size) {
            if (showFeedback) {
                MainCameraManager.ShowVisualFeedback(MainCameraManager.VisualFeedbackType.LIMITED_DRAG);
            }
            // The target moves by the gap to the nearer end, so its offset perpendicular to the
            // axis is kept. For example, with center 0, axis x and size 4, a projection at x=5 is
            // 7 from p2, which is more than 4; the nearer end is p1 at 2, so x drops by 3.
            if (Vector3.Distance(projectionTarget, p1) < Vector3.Distance(projectionTarget, p2)) {
                target += p1 - projectionTarget;
            } else {
                target += p2 - projectionTarget;
            }
        }
        return target;
    }

    /// <summary>
    /// Applies the same steps as the active drag mode to an arbitrary position, without moving
    /// anything. Clamping here still shows the LIMITED_DRAG feedback.
    /// </summary>
    public Vector3 GetClosesPositionWithinBounds(Vector3 pos) {
        if (areaType == DragAreaType.LINEAR) {
            Vector3 projectionTarget = Math3D.ProjectQintoAB(pos, pointA, pointB);
            return LimitTargetToLineSegment(projectionTarget, (pointA + pointB) * 0.5f, (pointB - pointA).normalized, lineSize);
        } else if (areaType == DragAreaType.PLANE) {
            Vector3 target = Math3D.ProjectPointOnPlane(dragPlane.normal, dragPlaneCenter, pos);
            target = LimitTargetToLineSegment(target, dragPlaneCenter, planDir1, planSize1);
            return LimitTargetToLineSegment(target, dragPlaneCenter, planDir2, planSize2);
        } else if (areaType == DragAreaType.VOLUME) {
            Vector3 target = LimitTargetToLineSegment(pos, volCenter, volDir1, volSize1);
            target = LimitTargetToLineSegment(target, volCenter, volDir2, volSize2);
            return LimitTargetToLineSegment(target, volCenter, volDir3, volSize3);
        }
        return pos;
    }
}

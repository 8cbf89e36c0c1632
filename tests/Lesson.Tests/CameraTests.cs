/*
 * These tests build viewpoints with VP, set up a camera rig and lesson steps through LessonScene,
 * and advance frames with Engine.Run or Engine.Step. They then read the camera holder, the render,
 * quality and XR settings, and the feedback objects of MainCameraManager. Input goes in as steps,
 * viewpoint selections, wheel turns, drags, touches and mouse buttons, and positions are checked
 * with Near's small tolerance. The zoom range of 1 to 3 that VP sets is what the wheel and pinch
 * tests run into.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using Xunit;
using Feedback = MainCameraManager.VisualFeedbackType;

/// <summary>
/// The camera and render settings steps, viewpoints and the camera manager.
/// </summary>
public class CameraTests : LessonTest
{
    // A viewpoint built with the project's own builder under a root placed at the focus; zoom from 1 to 3.
    static Viewpoint VP(string name, Vector3 cam, Vector3 focus, GameObject dragBox = null)
    {
        // The root sits at the focus, so the focus starts at the root's own position.
        GameObject root = new GameObject(name + "Root");
        root.transform.position = focus;
        Viewpoint vp = Viewpoint.AddViewpoint(root, name, cam, focus, null, dragBox);
        // The wheel and spread tests depend on these limits: from a start distance of 2, the
        // camera can move only 1 unit in or out.
        vp.minObservationDistance = 1f;
        vp.maxObservationDistance = 3f;
        return vp;
    }

    /// <summary>
    /// A step that does nothing; moving to it makes the previous step run its exit.
    /// </summary>
    public class SSNone : StepSetupObj
    {
        public override void EnterStep() { }
        public override void ExitStep() { }
    }

    static readonly Color Red = new Color(1f, 0f, 0f);

    static Transform Cam => MainCameraManager.camHolderTransform;

    /// <summary>
    /// True while the feedback object of that type is active.
    /// </summary>
    static bool Shown(Feedback type) => MainCameraManager.GetVisualFeedbackGO(type).activeSelf;

    /// <summary>
    /// Tweened and orbited positions land only near their targets, so vectors within 2e-3 units
    /// pass, and the message shows both.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 2e-3f, $"{expected} != {actual}");

    [Fact]
    public void CameraAndRenderStepsSetTheirValuesOnEnterAndRestoreThemOnExit()
    {
        Viewpoint vp = VP("Near", new Vector3(0f, 1f, -2f), Vector3.zero);
        LessonScene.CameraRig();
        Camera main = MainCameraManager.mainCam, feedback = MainCameraManager.feedbackCam;
        // These settings are saved before step A, so the checks after exit compare against the
        // scene's own starting values.
        Color sky = RenderSettings.ambientSkyColor, ground = RenderSettings.ambientGroundColor, back = main.backgroundColor;
        Material skybox = new Material((Shader)null);
        StepSetupObjs a = LessonScene.Step<SSSetCameraViewpoint>("A", s =>
        {
            s.viewpoint = vp;
            SSSetAmbientLight light = s.gameObject.AddComponent<SSSetAmbientLight>();
            light.topAmbientLightToSet = Red;
            light.bottomAmbientLightToSet = Color.blue;
            light.skybox = skybox;
            s.gameObject.AddComponent<SSSetCameraBackgroundColor>().newBackGround = Color.black;
            SSSetCameraProperties props = s.gameObject.AddComponent<SSSetCameraProperties>();
            props.targetCam = feedback;
            props.orthographic = true;
            // Layer 8 alone; the value 256 is checked below.
            props.cullingMask = 1 << 8;
            SSSetShadowDistance shadow = s.gameObject.AddComponent<SSSetShadowDistance>();
            shadow.shadowDistance = 20f;
            shadow.resetOnExit = true;
            SSSetVRResolution vr = s.gameObject.AddComponent<SSSetVRResolution>();
            vr.renderScale = 0.5f;
            vr.resetOnExit = true;
        });
        // Selecting B exits A and runs each restore.
        LessonScene.Steps(a, LessonScene.Step<SSNone>("B"));
        Engine.Run(30);
        Assert.Equal(Red, RenderSettings.ambientSkyColor);
        Assert.Equal(Color.blue, RenderSettings.ambientGroundColor);
        Assert.Same(skybox, RenderSettings.skybox);
        Assert.Equal(Color.black, main.backgroundColor);
        Assert.True(feedback.orthographic);
        Assert.Equal(256, feedback.cullingMask);
        Assert.False(main.orthographic);
        Assert.Equal(20f, QualitySettings.shadowDistance);
        Assert.Equal(0.5f, XRSettings.eyeTextureResolutionScale);
        Near(new Vector3(0f, 1f, -2f), Cam.position);

        SceneSetupManager.SelectStepByID("B");
        Engine.Run(30);
        Assert.Equal(sky, RenderSettings.ambientSkyColor);
        Assert.Equal(ground, RenderSettings.ambientGroundColor);
        Assert.Null(RenderSettings.skybox);
        Assert.Equal(back, main.backgroundColor);
        Assert.False(feedback.orthographic);
        // A culling mask of -1 has every bit set, so every layer is drawn again.
        Assert.Equal(-1, feedback.cullingMask);
        // Shadow distance and render scale are expected to return to the fixed values 150 and 1.
        Assert.Equal(150f, QualitySettings.shadowDistance);
        Assert.Equal(1f, XRSettings.eyeTextureResolutionScale);
        // The viewpoint is not undone on exit.
        Near(new Vector3(0f, 1f, -2f), Cam.position);
    }

    [Fact]
    public void RefreshReappliesWithoutSavingAndSettingsWithoutResetOutlastTheStep()
    {
        Viewpoint vp = VP("Near", new Vector3(0f, 0f, -2f), Vector3.zero);
        LessonScene.CameraRig();
        Color sky = RenderSettings.ambientSkyColor;
        StepSetupObjs a = LessonScene.Step<SSSetCameraViewpoint>("A", s =>
        {
            s.viewpoint = vp;
            s.resetOnRefresh = true;
            s.gameObject.AddComponent<SSSetAmbientLight>().topAmbientLightToSet = Red;
            s.gameObject.AddComponent<SSSetShadowDistance>().shadowDistance = 20f;
            s.gameObject.AddComponent<SSSetVRResolution>().renderScale = 0.5f;
        });
        // B reuses A's first setup object, so going from A to B refreshes that object instead of
        // exiting it.
        LessonScene.Steps(a, new StepSetupObjs("B", a.setupObjs[0]), LessonScene.Step<SSNone>("C"));
        Engine.Run(30);
        // This is changed after A's entry, so the refresh must set Red again without saving
        // Color.clear.
        RenderSettings.ambientSkyColor = Color.clear;
        // The wheel moves the camera off the viewpoint, so the check after the refresh shows that
        // resetOnRefresh brought it back.
        LessonScene.Wheel(-1f);
        Assert.NotEqual(-2f, Cam.position.z, 2);

        SceneSetupManager.SelectStepByID("B");
        Engine.Run(30);
        Assert.Equal(Red, RenderSettings.ambientSkyColor);
        Near(new Vector3(0f, 0f, -2f), Cam.position);

        SceneSetupManager.SelectStepByID("C");
        // Exit puts back what was saved on entry, not the value changed in between.
        Assert.Equal(sky, RenderSettings.ambientSkyColor);
        // Without resetOnExit, shadow distance and render scale keep the step's values after C is
        // selected.
        Assert.Equal(20f, QualitySettings.shadowDistance);
        Assert.Equal(0.5f, XRSettings.eyeTextureResolutionScale);
    }

    [Fact]
    public void SelectedViewpointTakesTheCameraAndCanvasesAndTheWheelStopsAtItsMaxDistance()
    {
        // The two viewpoints are 4 units apart on x, and each camera is 2 units in front of its
        // focus.
        Viewpoint a = VP("A", new Vector3(0f, 0f, -2f), Vector3.zero), b = VP("B", new Vector3(4f, 0f, -2f), new Vector3(4f, 0f, 0f));
        MainCameraManager manager = LessonScene.CameraRig(a);
        GameObject world = CanvasManager.GetWorldCanvasGO();
        GameObject panel = new GameObject("Panel");
        panel.AddComponent<WorldCanvasPositioner>();
        Engine.Step();
        Near(new Vector3(0f, 0f, -2f), Cam.position);

        MainCameraManager.SelectViewpoint(b);
        Engine.Run(12);
        // After 12 frames the camera is partway there, so the selection is a tween and not a jump.
        Assert.InRange(Cam.position.x, 1f, 3f);
        Engine.Run(20);
        // The manager keeps both the new and the previous selection.
        Assert.Same(b, manager.CurrentSelection());
        Assert.Same(a, manager.PreviousSelection());
        Near(new Vector3(4f, 0f, -2f), Cam.position);
        Near(Vector3.forward, Cam.forward);
        // The world canvas and the positioned panel move with the camera to the new focus's x.
        Near(new Vector3(4f, 0.7f, 0f), world.transform.position);
        Near(new Vector3(4f, 1f, -2.75f), panel.transform.position);

        // Zooming out by 2 from a distance of 2 would reach 4, but the distance stops at the
        // maximum of 3, so z becomes -3.
        LessonScene.Wheel(-2f);
        Near(new Vector3(4f, 0f, -3f), Cam.position);
        Assert.True(Shown(Feedback.LIMITED_ZOOM_OUT));
        // The zoom limit feedback hides again after a short time.
        Engine.Run(15);
        Assert.False(Shown(Feedback.LIMITED_ZOOM_OUT));
    }

    [Fact]
    public void TeleportFadesOutJumpsAndFadesBackInAndNullSelectsTheFallback()
    {
        Viewpoint a = VP("A", new Vector3(0f, 0f, -2f), Vector3.zero), b = VP("B", new Vector3(4f, 0f, -2f), new Vector3(4f, 0f, 0f));
        b.selectionTweenType = Viewpoint.SelectMovementType.TELEPORT;
        MainCameraManager manager = LessonScene.CameraRig(a);
        Engine.Step();
        GameObject fade = MainCameraManager.GetVisualFeedbackGO(Feedback.FADEOUT_PANEL);
        MainCameraManager.SelectViewpoint(b);
        // At 60 frames a second: 0.6 s to black, the jump, then 0.4 s back.
        Engine.Run(18);
        Assert.True(fade.activeSelf);
        Assert.Equal(0.6f, fade.GetComponent<Image>().color.a, 3);
        Near(new Vector3(0f, 0f, -2f), Cam.position);
        // After 36 frames in all, the jump has happened.
        Engine.Run(18);
        Near(new Vector3(4f, 0f, -2f), Cam.position);
        Engine.Run(12);
        Assert.Equal(0.5f, fade.GetComponent<Image>().color.a, 3);
        // Once the fade is fully back, the panel is turned off.
        Engine.Run(13);
        Assert.False(fade.activeSelf);

        // Already in place: no fade.
        MainCameraManager.SelectViewpoint(b);
        Assert.False(fade.activeSelf);

        // A selection made during a move stops that move.
        MainCameraManager.SelectViewpoint(a);
        // Three frames into the move toward a, a new selection is made.
        Engine.Run(3);
        MainCameraManager.SelectViewpoint(b);
        Engine.Run(40);
        Near(new Vector3(4f, 0f, -2f), Cam.position);

        // A null selection falls back to a viewpoint the manager creates or finds, named
        // DefaultViewpoint.
        MainCameraManager.SelectViewpoint(null);
        Assert.Equal("DefaultViewpoint", manager.CurrentSelection().name);
    }

    [Fact]
    public void DragAndSpreadTurnAndZoomAroundTheFocusWithinTheLimits()
    {
        Viewpoint a = VP("A", new Vector3(0f, 0f, -2f), Vector3.zero);
        a.minRotationX = -30f;
        a.maxRotationX = 30f;
        LessonScene.CameraRig(a);
        Engine.Step();
        // Dragging across half the screen's width turns the camera 30 degrees around the focus: 2
        // × (-sin 30°, 0, -cos 30°) = (-1, 0, -√3), and the left limit feedback shows.
        LessonScene.Drag(0, new Vector2(640f, 360f), new Vector2(1280f, 360f));
        Near(new Vector3(-1f, 0f, -Mathf.Sqrt(3f)), Cam.position);
        Assert.True(Shown(Feedback.LIMITED_ROTATION_LEFT));

        LessonScene.Drag(0, new Vector2(640f, 360f), new Vector2(640f, 720f));
        // The upward drag keeps the distance at 2 and puts the camera below the focus at 65
        // degrees, where the down limit stops it.
        Assert.Equal(-2f * Mathf.Sin(65f * Mathf.Deg2Rad), Cam.position.y, 3);
        Assert.Equal(2f, Cam.position.magnitude, 3);
        Assert.True(Shown(Feedback.LIMITED_ROTATION_DOWN));

        // Two fingers spreading by 800 px: a pinch of 0.625 screen moves in past the minimum distance.
        void Spread()
        {
            for (int i = 0; i < 3; i++)
            {
                // For two frames the fingers are 100 px apart, which starts the pinch; the third
                // frame spreads them to 900 px.
                float half = i < 2 ? 50f : 450f;
                Input.SetTouches(new Touch { position = new Vector2(640f - half, 360f) }, new Touch { fingerId = 1, position = new Vector2(640f + half, 360f) });
                Engine.Step();
            }
            // Lifting both fingers ends the gesture before the next spread starts.
            Input.SetTouches();
            Engine.Step();
        }
        Spread();
        // The zoom in stops at the minimum distance of 1.
        Assert.Equal(1f, Cam.position.magnitude, 3);
        Assert.True(Shown(Feedback.LIMITED_ZOOM_IN));
        // Again at the minimum: a step longer than the distance stops short of the focus, on the camera's side.
        Vector3 nearest = Cam.position;
        Spread();
        Near(nearest, Cam.position);
    }

    [Fact]
    public void RightDragMovesTheFocusAlongItsBoxAndStopsAtItsEnd()
    {
        GameObject box = new GameObject("Rail");
        // The box is 4 units long on x and centred at the origin, so the focus can move from x -2
        // to 2.
        box.AddComponent<BoxCollider>().size = new Vector3(4f, 0.2f, 0.2f);
        // The focus starts 0.5 above the box, which is only 0.2 thick.
        Viewpoint a = VP("A", new Vector3(0f, 0f, -2f), new Vector3(0f, 0.5f, 0f), box);
        LessonScene.CameraRig(a);
        Engine.Step();
        // The starting focus is pulled into the box, and the box's collider is gone.
        Near(Vector3.zero, a.cameraFocus.position);
        Assert.Null(a.transform.Find("DragBox").GetComponent<BoxCollider>());

        // The right mouse button is held from the screen's centre.
        Input.SetMousePosition(new Vector2(640f, 360f));
        Input.SetMouseButton(1, true);
        Engine.Step();
        // A move of 128 px right shifts the focus, and the camera with it, 0.4 units toward -x.
        Input.SetMousePosition(new Vector2(768f, 360f));
        Engine.Step();
        Near(new Vector3(-0.4f, 0f, 0f), a.cameraFocus.position);
        Near(new Vector3(-0.4f, 0f, -2f), Cam.position);
        Assert.True(a.GetComponentInChildren<LineRenderer>().gameObject.activeInHierarchy);
        Assert.True(Shown(Feedback.FOCUS_POSITION));
        Near(a.cameraFocus.position, GameObject.Find("CameraFocusFeedback").transform.position);
        // This move would take the focus past the box, so the focus stops at x -2 and the drag
        // limit feedback shows.
        Input.SetMousePosition(new Vector2(1408f, 360f));
        Engine.Step();
        Near(new Vector3(-2f, 0f, 0f), a.cameraFocus.position);
        Near(new Vector3(-2f, 0f, -2f), Cam.position);
        Assert.True(Shown(Feedback.LIMITED_DRAG));
        Input.SetMouseButton(1, false);
        // After the button is released, the line renderer is expected to be gone and the focus
        // feedback hidden.
        Engine.Run(30);
        Assert.Null(a.GetComponentInChildren<LineRenderer>());
        Assert.False(Shown(Feedback.FOCUS_POSITION));
    }
}

/*
 * Drives the pointer code with a simulated mouse: each test rigs a camera looking down +z, places
 * box colliders in front of it, then sets Input's mouse position and buttons and advances Engine
 * one step at a time. Click, hold and drag listeners append "name event" strings to one shared
 * log, so a single assertion on the log checks both which object was hit and the order in which
 * events fired. Rig must run first, because At, and so Click, read the cam field it sets. Box
 * returns inactive objects, so every component is added before activation starts any of them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// InputManager casts the mouse into the scene and hands clicks, holds, drags and hovers to the
/// listeners of the collider hit.
/// </summary>
public class PointerTests : LessonTest
{
    /// <summary>
    /// Null until Rig runs; At projects every world point through it.
    /// </summary>
    Camera cam;

    // The camera 3 in front of the origin, looking along +z.
    void Rig()
    {
        // The viewpoint is aimed at the origin from z -3, so a point's distance from the camera
        // along the view is its z plus 3.
        LessonScene.CameraRig(Viewpoint.AddViewpoint(new GameObject("Scene"), "Front", new Vector3(0f, 0f, -3f), Vector3.zero));
        // One step lets the rig take up the viewpoint before Camera.main is read for projection.
        Engine.Step();
        cam = Camera.main;
    }

    // An inactive box with a collider; the caller adds its components and activates it.
    static GameObject Box(string name, Vector3 pos, Vector3 size)
    {
        GameObject go = new GameObject(name);
        // Unity holds back a component's Awake and OnEnable while its object is inactive, so
        // whatever the test adds and sets afterwards is in place when activation starts it.
        go.SetActive(false);
        go.transform.position = pos;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    /// <summary>
    /// WorldToScreenPoint returns a Vector3; the implicit conversion to Vector2 drops the depth in
    /// z.
    /// </summary>
    Vector2 At(Vector3 world) => cam.WorldToScreenPoint(world);

    // A press and, the given seconds later, a release.
    void Click(Vector3 world, int button = 0, float hold = 0.1f)
    {
        Input.SetMousePosition(At(world));
        Input.SetMouseButton(button, true);
        Engine.Step();
        // The release is set before the timed step, so the frame that sees it comes hold seconds
        // after the press; the default 0.1 is short, while the button test uses 1.2 as a long
        // hold.
        Input.SetMouseButton(button, false);
        Engine.Step(hold);
    }

    /// <summary>
    /// All four events append to the caller's log, so events from several objects interleave in one
    /// list in firing order.
    /// </summary>
    static GOClickInputListener Listener(GameObject go, List<string> log, string name)
    {
        GOClickInputListener l = go.AddComponent<GOClickInputListener>();
        l.downEvent.AddListener(() => log.Add(name + " down"));
        l.upEvent.AddListener(() => log.Add(name + " up"));
        l.clickEvent.AddListener(() => log.Add(name + " click"));
        l.dragEvent.AddListener(() => log.Add(name + " drag"));
        return l;
    }

    /// <summary>
    /// Passes when the points are within 0.002 world units; on failure the message shows both.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 2e-3f, $"{expected} != {actual}");

    [Fact]
    public void ClicksDragsAndHoversReachTheNearestColliderHit()
    {
        Rig();
        List<string> log = new List<string>();
        // The 0.4-wide front box at z 0 stands before the 1-wide back box at z 1, so a ray to the
        // front box's centre meets it first.
        GameObject front = Box("Front", new Vector3(0.5f, 0f, 0f), Vector3.one * 0.4f), back = Box("Back", new Vector3(0.5f, 0f, 1f), Vector3.one);
        Listener(front, log, "front");
        Listener(back, log, "back");
        // Only the front box has hover events, so leaving it logs an exit and reaching the back
        // box adds nothing.
        GOHoverInputListener hover = front.AddComponent<GOHoverInputListener>();
        hover.hoverEnterEvent.AddListener(() => log.Add("enter"));
        hover.hoverEvent.AddListener(() => log.Add("hover"));
        hover.hoverExitEvent.AddListener(() => log.Add("exit"));
        front.SetActive(true);
        back.SetActive(true);
        Engine.Step();

        // Hover starts once the pointer moves with no button held.
        Input.SetMousePosition(At(new Vector3(0.45f, 0f, 0f)));
        // Two steps with the pointer on the front box give one enter followed by one hover.
        Engine.Run(2);
        // The ray to (0.5, 0.4, 1) crosses z 0 at y 0.4 × 3 / 4 = 0.3, above the front box's top
        // at 0.2, so it leaves the front box and meets only the back one.
        Input.SetMousePosition(At(new Vector3(0.5f, 0.4f, 1f)));
        Engine.Step();
        Assert.Equal(new[] { "enter", "hover", "exit" }, log);
        log.Clear();

        // The same point as the hover exit, so the click reaches the back box alone.
        Click(new Vector3(0.5f, 0.4f, 1f));
        Assert.Equal(new[] { "back down", "back up", "back click" }, log);
        log.Clear();

        // Pressed on the front box, released over the back one: the front box keeps the press, and a drag of
        // more than 2% of the screen is no click.
        LessonScene.Drag(0, At(front.transform.position), At(new Vector3(0.5f, 0.4f, 1f)), 2);
        // One drag entry per move step: two here for a step count of 2, one below for 1.
        Assert.Equal(new[] { "front down", "front drag", "front drag", "front up" }, log);
        log.Clear();

        // A slip of a few pixels still counts as a click.
        LessonScene.Drag(0, At(front.transform.position), At(front.transform.position) + new Vector2(5f, 0f), 1);
        Assert.Equal(new[] { "front down", "front drag", "front up", "front click" }, log);
    }

    [Fact]
    public void ButtonsAreFilteredALongHoldIsARightClickAndDisabledCollidersAreMissed()
    {
        Rig();
        List<string> log = new List<string>();
        // Two equal boxes on either side of the centre, so each click lands on one of them only.
        GameObject left = Box("Left", new Vector3(-0.5f, 0f, 0f), Vector3.one * 0.4f), both = Box("Both", new Vector3(0.5f, 0f, 0f), Vector3.one * 0.4f);
        Listener(left, log, "left");
        // With btns at 3 this listener still ends the 1.2-second hold below in a click, where the
        // default listener on the left box logs only down and up.
        Listener(both, log, "both").allowedButtons.btns = 3;
        GameObject bare = new GameObject("Bare");
        // This object has no collider; after one step its listener is found disabled.
        GOClickInputListener broken = bare.AddComponent<GOClickInputListener>();
        left.SetActive(true);
        both.SetActive(true);
        Engine.Step();
        Assert.False(broken.enabled);

        // A right-button click on the default listener logs nothing at all.
        Click(left.transform.position, 1);
        // The long left hold still gives down and up, but no click.
        Click(left.transform.position, 0, 1.2f);
        Assert.Equal(new[] { "left down", "left up" }, log);
        log.Clear();
        Click(both.transform.position, 0, 1.2f);
        Assert.Equal(new[] { "both down", "both up", "both click" }, log);
        log.Clear();

        // With its collider off the box is no longer hit, so even a normal click logs nothing.
        both.GetComponent<BoxCollider>().enabled = false;
        Click(both.transform.position);
        Assert.Empty(log);
    }

    [Fact]
    public void ClickingASelectionBoxSelectsItsViewpointAndHidesTheBox()
    {
        Rig();
        GameObject clickBox = new GameObject("Box");
        clickBox.transform.position = new Vector3(1f, 0f, 0f);
        clickBox.transform.localScale = Vector3.one * 0.5f;
        // clickBox becomes the viewpoint's selection box; the viewpoint sits at (1, 0, -1) aimed
        // at (1, 0, 0).
        Viewpoint side = Viewpoint.AddViewpoint(new GameObject("Side"), "Side", new Vector3(1f, 0f, -1f), new Vector3(1f, 0f, 0f), clickBox);
        side.hideSelectionBoxOnSelect = true;
        Engine.Run(2);

        // A right click leaves the selection unchanged; the left click that follows selects the
        // viewpoint and, since hideSelectionBoxOnSelect is set, disables the box.
        Click(side.selectionBox.transform.position, 1);
        Assert.NotSame(side, MainCameraManager.instance.CurrentSelection());
        Click(side.selectionBox.transform.position);
        Assert.Same(side, MainCameraManager.instance.CurrentSelection());
        Assert.False(side.selectionBox.enabled);
        // After 30 steps the camera holder has reached the viewpoint's position.
        Engine.Run(30);
        Near(new Vector3(1f, 0f, -1f), MainCameraManager.camHolderTransform.position);

        // Clearing the selection with null enables the box again.
        MainCameraManager.SelectViewpoint(null);
        Assert.True(side.selectionBox.enabled);
    }

    [Fact]
    public void DraggedObjectTurnsWithTheCameraAxesOrAroundItsAxisWithinItsLimits()
    {
        Rig();
        GameObject free = Box("Free", new Vector3(-0.5f, 0f, 0f), Vector3.one * 0.4f), limited = Box("Limited", new Vector3(0.5f, 0f, 0f), Vector3.one * 0.4f);
        free.AddComponent<GORotateWhenDragged>();
        GORotateWhenDragged rot = limited.AddComponent<GORotateWhenDragged>();
        // With camera axes off the box turns only about its own vertical axis, held within ±45
        // degrees.
        rot.useCameraAxis = false;
        rot.minimumRotation = -45f;
        rot.maximumRotation = 45f;
        free.SetActive(true);
        limited.SetActive(true);
        Engine.Step();

        // A quarter screen to the right turns 90 degrees around the camera's down axis (the right button keeps the camera still).
        Vector2 p = At(free.transform.position);
        LessonScene.Drag(1, p, p + new Vector2(320f, 0f));
        Near(Vector3.left, free.transform.forward);

        p = At(limited.transform.position);
        // At 320 pixels per quarter turn, 640 pixels asks for 180 degrees, but the limit stops it
        // at 45.
        LessonScene.Drag(1, p, p + new Vector2(640f, 0f));
        Assert.Equal(45f, limited.transform.eulerAngles.y, 2);
        // Dragging back 640 pixels from the same start stops at -45, which eulerAngles reports in
        // its 0 to 360 range as 315.
        LessonScene.Drag(1, p, p - new Vector2(640f, 0f));
        Assert.Equal(315f, limited.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void DraggedObjectFollowsThePointerAlongItsLineOrPlaneAndStopsAtTheEdge()
    {
        Rig();
        GameObject rail = new GameObject("Rail"), wall = new GameObject("Wall");
        // The rail is a 2 × 0.1 × 0.1 box at the origin, a line from x -1 to 1; the wall is a 2 ×
        // 2 × 0.05 slab at z 0.5, a plane spanning ±1 in x and y.
        rail.AddComponent<BoxCollider>().size = new Vector3(2f, 0.1f, 0.1f);
        wall.transform.position = new Vector3(0f, 0f, 0.5f);
        wall.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.05f);
        GameObject onRail = Box("OnRail", Vector3.zero, Vector3.one * 0.2f), onWall = Box("OnWall", new Vector3(0f, 0f, 0.5f), Vector3.one * 0.2f);
        DragGOWithinBounds railDrag = onRail.AddComponent<DragGOWithinBounds>();
        railDrag.moveAllowBox = rail.GetComponent<BoxCollider>();
        railDrag.pressedFeedback = LessonScene.Child(onRail, "Pressed");
        onWall.AddComponent<DragGOWithinBounds>().moveAllowBox = wall.GetComponent<BoxCollider>();
        onRail.SetActive(true);
        onWall.SetActive(true);
        Engine.Step();
        Assert.False(rail.GetComponent<BoxCollider>().enabled);

        Input.SetMousePosition(At(Vector3.zero));
        Input.SetMouseButton(0, true);
        Engine.Step();
        // The pressed feedback shows while the button is down and is hidden again after release.
        Assert.True(railDrag.pressedFeedback.activeSelf);
        Input.SetMousePosition(At(new Vector3(0.5f, 0f, 0f)));
        Engine.Step();
        // The object follows the pointer along the rail to x 0.5.
        Near(new Vector3(0.5f, 0f, 0f), onRail.transform.position);
        // This point lies past the rail's end at x 1 and off it in y, so the object stops at (1,
        // 0, 0) with y still 0.
        Input.SetMousePosition(At(new Vector3(3f, 0.5f, 0f)));
        Engine.Step();
        Input.SetMouseButton(0, false);
        Engine.Step();
        Near(Vector3.right, onRail.transform.position);
        Assert.False(railDrag.pressedFeedback.activeSelf);
        // The object's drag locks the camera, which would otherwise turn with the left button.
        Near(Vector3.forward, MainCameraManager.camHolderTransform.forward);

        // On the wall the object follows both x and y, ending right under the pointer.
        LessonScene.Drag(0, At(new Vector3(0f, 0f, 0.5f)), At(new Vector3(0.4f, 0.3f, 0.5f)));
        Near(new Vector3(0.4f, 0.3f, 0.5f), onWall.transform.position);
        // The point (3, -3) is off the wall, so the object stops at the corner (1, -1) of its 2 ×
        // 2 face.
        LessonScene.Drag(0, At(onWall.transform.position), At(new Vector3(3f, -3f, 0.5f)));
        Near(new Vector3(1f, -1f, 0.5f), onWall.transform.position);
    }

    [Fact]
    public void HeldObjectWithoutLineOrPlaneKeepsItsRayDepthWhichTheWheelAndTheHandsChange()
    {
        Rig();
        // The hands' thumb drag is read while such an object is held, so the scene holds them (no device tracked).
        VRInputManager vr = LessonScene.VRHands();
        GameObject free = Box("Free", Vector3.zero, Vector3.one * 0.2f);
        free.AddComponent<DragGOWithinBounds>();
        free.SetActive(true);
        Engine.Step();

        // Pressed 2.7 from the near plane; the depth ranges from 0.2 to 7 (10 and 350 times a tenth of its smallest side).
        Input.SetMousePosition(At(Vector3.zero));
        Input.SetMouseButton(0, true);
        Engine.Step();
        // One wheel notch moves the object out to z 0.45 × 3.4 = 1.53.
        LessonScene.Wheel(1f);
        Near(new Vector3(0f, 0f, 0.45f * 3.4f), free.transform.position);
        // Ten more notches stop at z 4.3, which is 7.3 from the camera: the 7 maximum plus the 0.3
        // between camera and near plane implied by a press 3 away being 2.7 from it.
        LessonScene.Wheel(10f);
        Near(new Vector3(0f, 0f, 4.3f), free.transform.position);
        // A thumb drag of -10 in y over two steps pulls the object to z -2.5, 0.5 from the camera:
        // the 0.2 minimum plus the same 0.3.
        vr.leftHandDrag = new Vector2(0f, -10f);
        Engine.Run(2);
        Near(new Vector3(0f, 0f, -2.5f), free.transform.position);
        // The held object keeps the camera from zooming.
        Near(new Vector3(0f, 0f, -3f), MainCameraManager.camHolderTransform.position);
    }
}

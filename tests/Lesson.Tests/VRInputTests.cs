/*
 * Builds a Unity camera rig for a chosen XR device name and checks that the rig's components pick
 * the matching child rig and turn Vive controller, Gear VR controller and touchpad input into
 * InputManager events. Rig sets XRSettings, then wires three child rigs while the root stays
 * inactive, and activates the root at the end. Each test registers listeners that append strings
 * to the shared events list, pushes simulated SteamVR or OVRInput state, advances one frame with
 * Engine.Step, and compares the recorded strings. Rig must run first, because Controller, Target
 * and the tests read the vive, gear and hand fields it sets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR;
using Valve.VR;
using Xunit;

/// <summary>
/// The headset named by XRSettings picks the rig, and its controllers drive InputManager's rays.
/// </summary>
public class VRInputTests : LessonTest
{
    /// <summary>
    /// Ordered record of every listener call; the assertions compare it as a whole sequence.
    /// </summary>
    readonly List<string> events = new List<string>();
    GameObject vive, gear, leftHand, rightHand;

    // The camera rig as a VR scene holds it: desktop camera, Vive rig with two controllers, Oculus rig.
    MainCameraManager Rig(string device)
    {
        // A null device turns XR off and leaves an empty loaded-device name, which the theory
        // expects to select the desktop camera just as "None" does.
        XRSettings.enabled = device != null;
        XRSettings.loadedDeviceName = device ?? "";
        GameObject rig = new GameObject("CameraRig");
        // Keeping the root inactive while components are added defers their Awake until the whole
        // rig is wired and activated below.
        rig.SetActive(false);
        rig.AddComponent<InterfaceInitializer>();
        MainCameraManager manager = rig.AddComponent<MainCameraManager>();
        manager.defaultCamera = LessonScene.Child(rig, "DefaultCamera");
        manager.htcViveCamera = vive = LessonScene.Child(rig, "[CameraRig]");
        manager.gearVRCamera = gear = LessonScene.Child(rig, "OVRCameraRig");
        Head(manager.defaultCamera, "MainCamera");
        Head(vive, "Camera (head)");
        Head(gear, "CenterEyeAnchor");
        // Controller parents its objects under the vive field, so these calls must come after vive
        // is assigned above.
        VRInputManager vr = vive.AddComponent<VRInputManager>();
        vr.leftController = Controller("Controller (left)", 1);
        vr.rightController = Controller("Controller (right)", 2);
        GearVRInputManager gvr = gear.AddComponent<GearVRInputManager>();
        gvr.raycaster = LessonScene.Child(gear, "Raycaster").transform;
        gvr.raycaster.localPosition = new Vector3(0f, 0f, 0.1f);
        gvr.leftHandTransform = (leftHand = LessonScene.Child(gear, "LeftHand")).transform;
        gvr.rightHandTransform = (rightHand = LessonScene.Child(gear, "RightHand")).transform;
        // Hands start inactive; a test switches one on when it needs a Gear VR hand controller.
        leftHand.SetActive(false);
        rightHand.SetActive(false);
        LessonScene.Child(gear, "UIHelpers").AddComponent<OVRInputModule>();
        // All three child rigs are turned off here; the theory shows that only the one matching
        // the device name is active afterwards.
        foreach (GameObject go in new[] { manager.defaultCamera, vive, gear })
        {
            go.SetActive(false);
        }
        rig.SetActive(true);
        return manager;
    }

    /// <summary>
    /// Gives a rig a MainCamera-tagged camera child; the theory checks that mainCam's parent is the
    /// chosen rig.
    /// </summary>
    static void Head(GameObject parent, string name)
    {
        GameObject head = LessonScene.Child(parent, name);
        head.tag = "MainCamera";
        head.AddComponent<Camera>();
    }

    SteamVR_TrackedObject Controller(string name, int index)
    {
        GameObject go = LessonScene.Child(vive, name);
        // Index 1 is the left hand at x = -0.2 and index 2 the right at x = 0.2, both 1 m back.
        go.transform.position = new Vector3(index == 1 ? -0.2f : 0.2f, 0f, -1f);
        LessonScene.Child(go, "Holder");
        // This renderer is the laser the Vive test finds with GetComponentInChildren and expects
        // hidden while the other hand presses.
        LessonScene.Child(go, "Cube").AddComponent<MeshRenderer>();
        SteamVR_TrackedObject tracked = go.AddComponent<SteamVR_TrackedObject>();
        // The same number is cast to the tracked index, so Trigger(1, …) and Trigger(2, …) press
        // the left and right controller.
        tracked.index = (SteamVR_TrackedObject.EIndex)index;
        return tracked;
    }

    // A 1 m box 2 m ahead of the pointer (the rig stands where the viewpoint put it), recording what InputManager sends it.
    BoxCollider Target(Transform pointer)
    {
        BoxCollider box = new GameObject("Target").AddComponent<BoxCollider>();
        box.transform.position = pointer.position + 2f * pointer.forward;
        // Each string records the id and the second argument, so a test can tell which device
        // reported the event.
        InputManager.RegisterClickInputListener(box,
            (r, b, id) => events.Add("click " + id + " " + b),
            (r, b, id) => events.Add("down " + id + " " + b),
            (r, b, id) => events.Add("up " + id + " " + b));
        return box;
    }

    static void Trigger(int index, bool pressed)
    {
        // Sets or clears the Axis1 button on that controller, then runs one frame so the input
        // managers see the change.
        SteamVR_Controller.Input(index).SetPress(EVRButtonId.k_EButton_Axis1, pressed);
        Engine.Step();
    }

    [Fact]
    public void ViveTriggerClicksTheObjectItPointsAt()
    {
        Rig("OpenVR");
        Assert.True(InterfaceInitializer.inVR && InterfaceInitializer.htcViveVR);
        Assert.True(vive.activeInHierarchy && !gear.activeSelf);
        Target(VRInputManager.instance.rightCTransform);
        Engine.Step();
        // The pressing hand takes the pointer; the other hand's laser is hidden until the release.
        Trigger(2, true);
        Renderer laser = VRInputManager.instance.leftController.GetComponentInChildren<Renderer>();
        Assert.False(laser.enabled);
        Trigger(2, false);
        Assert.True(laser.enabled);
        // Click is recorded after up, so a click is reported on release.
        Assert.Equal(new[] { "down VRRight 3", "up VRRight 3", "click VRRight 3" }, events);
        // With false, GetVRHoldingPosition returns a Holder child that Controller created.
        Assert.Equal("Holder", VRInputManager.instance.GetVRHoldingPosition(false).name);
    }

    [Theory]
    [InlineData(null, "DefaultCamera")]
    [InlineData("None", "DefaultCamera")]
    [InlineData("OpenVR", "[CameraRig]")]
    [InlineData("Oculus", "OVRCameraRig")]
    public void TheLoadedDeviceChoosesTheRig(string device, string rigName)
    {
        MainCameraManager manager = Rig(device);
        // For both null and "None" the two flags are false.
        Assert.Equal(device == "OpenVR", InterfaceInitializer.htcViveVR);
        Assert.Equal(device == "Oculus", InterfaceInitializer.gearVR);
        foreach (GameObject go in new[] { manager.defaultCamera, vive, gear })
        {
            Assert.Equal(go.name == rigName, go.activeSelf);
        }
        // mainCam resolves to the head camera inside whichever rig stays active.
        Assert.Equal(rigName, MainCameraManager.mainCam.transform.parent.name);
    }

    [Fact]
    public void AHeldTriggerBlocksTheOtherHand()
    {
        Rig("OpenVR");
        // One box in front of both hands.
        Target(VRInputManager.instance.leftCTransform);
        // A controller not yet tracked (index None) sends nothing.
        SteamVR_TrackedObject right = VRInputManager.instance.rightController;
        right.index = SteamVR_TrackedObject.EIndex.None;
        Trigger(2, true);
        Trigger(2, false);
        Assert.Empty(events);
        // Both down in one frame: the left hand is handled first and wins.
        right.index = SteamVR_TrackedObject.EIndex.Device2;
        // Pressing the left controller without a step makes both presses land in the same frame.
        SteamVR_Controller.Input(1).SetPress(EVRButtonId.k_EButton_Axis1, true);
        Trigger(2, true);
        Trigger(2, false);
        // Releasing the left trigger last completes its click; the right hand's press and release
        // produce nothing.
        Trigger(1, false);
        Assert.Equal(new[] { "down VRLeft 5", "up VRLeft 5", "click VRLeft 5" }, events);
    }

    void GearTrigger(bool pressed)
    {
        OVRInput.SetButton(OVRInput.Button.PrimaryIndexTrigger, pressed);
        Engine.Step();
    }

    [Fact]
    public void GearControllerTriggerClicksAlongTheHandRay()
    {
        Rig("Oculus");
        // With the hand 3 m to the side, the 1 m box lies off the head raycaster's line, so only
        // the hand ray can hit it.
        rightHand.transform.position = new Vector3(3f, 0f, 0f);
        rightHand.SetActive(true);
        Target(rightHand.transform);
        Engine.Step();
        GearTrigger(true);
        GearTrigger(false);
        // The mouse is ignored while the Gear VR manager exists.
        LessonScene.Drag(0, new Vector2(640, 360), new Vector2(640, 360), 1);
        Assert.Equal(new[] { "down GearVR 3", "up GearVR 3", "click GearVR 3" }, events);
    }

    [Fact]
    public void WithoutHandsTheMouseButtonClicksAlongTheHeadRay()
    {
        Rig("Oculus");
        GearVRInputManager manager = gear.GetComponent<GearVRInputManager>();
        Target(manager.raycaster);
        Engine.Step();
        // The press at the screen corner still hits the box straight ahead, so the click follows
        // the head raycaster, not the mouse position.
        LessonScene.Drag(0, new Vector2(0, 0), new Vector2(0, 0), 1);
        // The trigger counts only with a hand controller.
        GearTrigger(true);
        GearTrigger(false);
        Assert.Equal(new[] { "down GearVR 0", "up GearVR 0", "click GearVR 0" }, events);
    }

    void Pad(bool touch, bool press, float degrees, float radius = 1f)
    {
        OVRInput.SetTouch(OVRInput.Touch.PrimaryTouchpad, touch);
        OVRInput.SetButton(OVRInput.Button.PrimaryTouchpad, press);
        float rad = degrees * Mathf.Deg2Rad;
        // Turns an angle and radius into a pad point: -90° is (0, -1), and 45° at radius 1.13
        // gives about (0.80, 0.80).
        OVRInput.SetAxis2D(OVRInput.Axis2D.PrimaryTouchpad, radius * new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)));
        Engine.Step();
    }

    [Fact]
    public void TracingTheTrackpadRimRotatesAfterFifteenDegrees()
    {
        Rig("Oculus");
        leftHand.SetActive(true);
        InputManager.RegisterGlobalRotateListener((angle, id) => events.Add(id + " " + Mathf.Round(angle)));
        // From the bottom of the pad, 10 degrees counterclockwise at a time, then back clockwise.
        foreach (float deg in new[] { -90f, -80f, -70f, -60f, -70f })
        {
            // Trace: -80 is 10° from the start and sends nothing; -70 and -60 each send -10, so
            // counterclockwise motion is negative; going back to -70 sends +10.
            Pad(true, false, deg);
        }
        Assert.Equal(new[] { "GearVRController -10", "GearVRController -10", "GearVRController 10" }, events);
        // The dead zone and a press both restart the gesture: each time the next 10 degrees send nothing.
        events.Clear();
        // Radius 0.2 drops into the dead zone and restarts the gesture.
        Pad(true, false, -70f, 0.2f);
        Pad(true, false, -80f);
        Pad(true, false, -70f);
        Pad(true, true, -60f);
        Pad(true, false, -50f);
        Pad(true, false, -40f);
        Assert.Empty(events);
    }

    [Fact]
    public void PressingTheTrackpadEdgesActsAsADpad()
    {
        Rig("Oculus");
        rightHand.SetActive(true);
        InputManager.RegisterGlobalDpadUpListener((p, id) => events.Add("up"));
        InputManager.RegisterGlobalDpadDownListener((p, id) => events.Add("down"));
        InputManager.RegisterGlobalDpadLeftListener((p, id) => events.Add("left"));
        InputManager.RegisterGlobalDpadRightListener((p, id) => events.Add("right"));
        // A diagonal and the centre are no direction.
        foreach (float deg in new[] { 90f, 270f, 180f, 0f })
        {
            // Radius 0.8 while pressed: 90° is up, 270° down, 180° left, 0° right.
            Pad(true, true, deg, 0.8f);
        }
        Pad(true, true, 45f, 1.13f);
        Pad(true, true, 0f, 0.2f);
        // Releasing the pad sends no direction.
        Pad(false, false, 0f);
        Assert.Equal(new[] { "up", "down", "left", "right" }, events);
    }
}

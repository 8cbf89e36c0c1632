/*
 * Tests drag keys with the mouse onto a receiver, or into the open, then check where each key ends
 * up and which event lists ran. Each event list holds one GameObject made by Holder, whose SSLog
 * appends the object's name to the shared log, so the log records pick-ups, fits and removals in
 * order. The receiver allows the tags gear and metal. A key's fit events need a gear or glass
 * receiver and its remove events a metal one, so here a fit logs "fit", a removal logs "removed",
 * and "fitGlass" never appears.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Keys picked up and dropped with the mouse through InputManager fit receivers with a matching tag.
/// </summary>
public class KeyReceiverTests : LessonTest
{
    /// <summary>
    /// A step holder that logs its name when entered.
    /// </summary>
    public class SSLog : StepSetupObj
    {
        public List<string> log;
        /// <summary>
        /// Logs the holder's GameObject name. That is picked, fit, fitGlass or removed for key
        /// events, and the step's ID, such as Idle, for step holders.
        /// </summary>
        public override void EnterStep() { log.Add(name); }
        public override void ExitStep() { }
        public override void InterruptStep() { }
        public override void RefreshStep() { }
    }

    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts with an empty log.
    /// </summary>
    readonly List<string> log = new List<string>();

    [Fact]
    public void AKeyDroppedOnAMatchingReceiverFitsAndRunsItsFitSteps()
    {
        ZalreviaReceiver recv = Scene(-0.2f);
        ZalreviaKey key = Key("gear", 0.2f);
        // Button 0 is pressed at the key's screen point and released over the receiver's, and the
        // frames that follow let the key settle.
        LessonScene.Drag(0, Point(key), Point(recv));
        Engine.Run(60);
        // The fit steps of other receiver tags do not run.
        Assert.Equal(new[] { "picked", "fit" }, log);
        Assert.Equal(1, recv.NumberOfKeysBeingHeld());
        // The key ends on the slot, endFit, rather than at the receiver's own origin.
        Assert.True(Near(recv.endFit.position, key.transform.position));
    }

    [Fact]
    public void AKeyWithAnotherTagOrDroppedInTheOpenReturnsToItsPlace()
    {
        ZalreviaReceiver recv = Scene(-0.2f);
        // wood is not among the receiver's allowed tags, so the drop is refused.
        ZalreviaKey key = Key("wood", 0.2f);
        LessonScene.Drag(0, Point(key), Point(recv));
        Engine.Run(60);
        Assert.Equal(0, recv.NumberOfKeysBeingHeld());
        Assert.True(Near(new Vector3(0.2f, 0f, 0f), key.transform.position));

        LessonScene.Drag(0, Point(key), new Vector2(640f, 80f));
        // The return is not instant: just after release the key is still away from home, and only
        // the following frames bring it back.
        Assert.False(Near(new Vector3(0.2f, 0f, 0f), key.transform.position));
        Engine.Run(60);
        Assert.True(Near(new Vector3(0.2f, 0f, 0f), key.transform.position));
        // There are two pick-ups and no fit, and since nothing was fitted no removal is logged.
        Assert.Equal(new[] { "picked", "picked" }, log);
    }

    [Fact]
    public void AFullReceiverRefusesAKeyUntilItsKeyIsPickedUp()
    {
        ZalreviaReceiver recv = Scene(-0.2f);
        ZalreviaKey first = Key("gear", 0.2f), second = Key("gear", 0f, 0.2f);
        LessonScene.Drag(0, Point(first), Point(recv));
        Engine.Run(60);
        LessonScene.Drag(0, Point(second), Point(recv));
        Engine.Run(60);
        // The receiver already holds the first key, so the second is refused and goes back to its
        // own start, (0, 0, 0.2).
        Assert.True(Near(new Vector3(0f, 0f, 0.2f), second.transform.position));

        LessonScene.Drag(0, Point(first), new Vector2(640f, 80f));
        Engine.Run(60);
        // The second picked is the refused key. The third is the first key being pulled out, which
        // runs its metal remove event.
        Assert.Equal(new[] { "picked", "fit", "picked", "picked", "removed" }, log);
        Assert.True(Near(new Vector3(0.2f, 0f, 0f), first.transform.position));

        LessonScene.Drag(0, Point(second), Point(recv));
        Engine.Run(60);
        Assert.True(Near(recv.endFit.position, second.transform.position));
    }

    [Fact]
    public void AKeyThatFallsOrIsThrownOntoAMatchingReceiverFitsThereAndStays()
    {
        ZalreviaReceiver recv = Scene(-0.2f);
        List<Ray> rays = new List<Ray>();
        // Each fit reports the ray it fitted along: rays[0] belongs to the dropped key and rays[1]
        // to the thrown key.
        recv.onKeyFitted.AddListener((k, ray, button) => rays.Add(ray));
        Collision hit = new Collision(recv.GetComponent<Collider>());

        // Not thrown nor sent home: dropped in the open it falls, and it fits where it lands.
        ZalreviaKey dropped = Key("gear", 0.2f, 0f, k => { k.returnToOriginal = false; k.gameObject.AddComponent<Rigidbody>().isKinematic = true; });
        LessonScene.Drag(0, Point(dropped), new Vector2(640f, 80f));
        // Releasing the key makes its body non-kinematic, which hands it to physics.
        Assert.False(dropped.GetComponent<Rigidbody>().isKinematic);
        dropped.OnCollisionEnter(hit);
        Engine.Run(60);
        Assert.True(Near(recv.endFit.position, dropped.transform.position));
        dropped.RemoveKey();
        Engine.Run(60);

        // Thrown: the fit's ray runs back along the flight path, and the key stays fitted past its return time.
        ZalreviaKey thrown = Key("gear", 0f, 0.2f, k => { k.allowRigidBodyThrow = true; k.gameObject.AddComponent<Rigidbody>(); });
        Vector3 start = thrown.transform.position;
        LessonScene.Drag(0, Point(thrown), new Vector2(640f, 80f));
        thrown.OnCollisionEnter(hit);
        // A cosine above 0.99 means the way back from the contact point to the key's start lies
        // within about 8.1 degrees of the fit ray.
        Assert.True(Vector3.Dot((start - thrown.transform.position).normalized, rays[1].direction) > 0.99f);
        Engine.Run(240);
        Assert.True(Near(recv.endFit.position, thrown.transform.position));
        Assert.Equal(new[] { "picked", "fit", "removed", "picked", "fit" }, log);
    }

    [Fact]
    public void SSOnEnterRemoveKeySendsAFittedKeyHomeEvenWhenTheReceiverLocksIt()
    {
        // allowKeyRemove is false, so the receiver locks a fitted key in place.
        ZalreviaReceiver recv = Scene(-0.2f, false);
        ZalreviaKey key = Key("gear", 0.2f);
        LessonScene.Steps(LessonScene.Step<SSLog>("Idle", s => s.log = log), LessonScene.Step<SSOnEnterRemoveKey>("Remove", s => s.key = key));
        Engine.Step();
        LessonScene.Drag(0, Point(key), Point(recv));
        Engine.Run(60);
        // A locked key cannot be picked up again.
        Collider collider = key.GetComponent<Collider>();
        Assert.False(collider.enabled);
        Assert.Equal(recv.endFit.parent, key.transform.parent);

        SceneSetupManager.SelectStepByID("Remove");
        Engine.Run(60);
        Assert.Equal(0, recv.NumberOfKeysBeingHeld());
        Assert.True(Near(new Vector3(0.2f, 0f, 0f), key.transform.position));
        Assert.True(collider.enabled);
        // A free key is left where it is.
        SceneSetupManager.SelectStepByID("Idle");
        // Remove runs again on a key that is no longer fitted, and only Idle's entry is added to
        // the log.
        SceneSetupManager.SelectStepByID("Remove");
        Assert.Equal(new[] { "Idle", "picked", "fit", "removed", "Idle" }, log);
    }

    /// <summary>
    /// Builds the camera rig and hands, then a receiver box at x that holds gear and metal keys,
    /// with its slot half a unit up in local space. The fields are set while the box is inactive,
    /// so the component has them when it wakes.
    /// </summary>
    ZalreviaReceiver Scene(float x, bool allowKeyRemove = true)
    {
        LessonScene.CameraRig();
        // DragGOWithinBounds reads the VR hands while a key is held, so the scene holds them (no device tracked).
        LessonScene.VRHands();

        GameObject go = Box("Receiver", x, 0f);
        ZalreviaReceiver recv = go.AddComponent<ZalreviaReceiver>();
        recv.allowedTags = new List<string> { "gear", "metal" };
        recv.allowKeyRemove = allowKeyRemove;
        recv.endFit = LessonScene.Child(go, "Slot").transform;
        recv.endFit.localPosition = new Vector3(0f, 0.5f, 0f);
        go.SetActive(true);
        return recv;
    }

    /// <summary>
    /// Builds a draggable key with one tag, a pick-up holder, fit holders for gear and glass
    /// receivers and a remove holder for metal ones. The setup callback can change fields before
    /// activation, and one frame then runs so the key is started before a test drags it.
    /// </summary>
    ZalreviaKey Key(string tag, float x, float z = 0f, System.Action<ZalreviaKey> setup = null)
    {
        GameObject go = Box("Key", x, z);
        go.AddComponent<DragGOWithinBounds>();
        ZalreviaKey key = go.AddComponent<ZalreviaKey>();
        key.tags = new List<string> { tag };
        key.keyPickedUpEvents = new[] { new OnKeyPickedUpEvents { SSToExecuteEnter = new[] { Holder("picked") } } };
        key.fitEvents = new[]
        {
            new OnKeyFitEvents { requiredReceiverTag = "gear", SSToExecuteEnter = new[] { Holder("fit") } },
            new OnKeyFitEvents { requiredReceiverTag = "glass", SSToExecuteEnter = new[] { Holder("fitGlass") } }
        };
        key.removeEvents = new[] { new OnKeyRemoveEvents { requiredReceiverTag = "metal", SSToExecuteEnter = new[] { Holder("removed") } } };
        setup?.Invoke(key);
        go.SetActive(true);
        Engine.Step();
        return key;
    }

    GameObject Holder(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<SSLog>().log = log;
        return go;
    }

    static GameObject Box(string name, float x, float z)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = new Vector3(x, 0f, z);
        go.transform.localScale = Vector3.one * 0.1f;
        go.AddComponent<BoxCollider>();
        return go;
    }

    static Vector2 Point(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);

    static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 1e-3f;
}

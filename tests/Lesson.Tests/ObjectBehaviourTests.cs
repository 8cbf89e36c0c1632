/*
 * Tests build each behaviour with Make, advance the engine frame by frame, and check transforms,
 * materials, events and step selection. Make sets every field on an inactive object before
 * activating it. A frame lasts a sixtieth of a second: 90 degrees a second over 70 frames gives
 * the 105 degrees checked, and the 0.5-second shut-off lands between frames 29 and 31. The
 * falling-object case ties a viewpoint, the camera holder and the step manager together, so
 * selecting a step there depends on the steps LessonScene set up first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The small behaviours that move, turn, animate, switch off and signal scene objects.
/// </summary>
public class ObjectBehaviourTests : LessonTest
{
    /// <summary>
    /// This holder serves the Falling and Landed steps and does nothing on enter or exit.
    /// </summary>
    public class SSStub : StepSetupObj
    {
        public override void EnterStep() { }
        public override void ExitStep() { }
    }

    /// <summary>
    /// Parents without keeping world position, then adds the component and runs setup while the
    /// object is inactive, so the fields are in place before the component wakes. Passing active as
    /// false leaves the object off.
    /// </summary>
    static T Make<T>(string name, Action<T> setup = null, Transform parent = null, bool active = true) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        T c = go.AddComponent<T>();
        setup?.Invoke(c);
        go.SetActive(active);
        return c;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"expected {expected}, got {actual}");
    }

    [Fact]
    public void ObjectsRotateFollowCopyAndFloat()
    {
        GORotateConstantly spin = Make<GORotateConstantly>("Spin", r => { r.degreesPerSecond = 90f; r.startAngle = 30f; });
        GORotateConstantly stepper = Make<GORotateConstantly>("Stepper", r => { r.degreesPerSecond = 90f; r.discreteSteps = 4; });
        Transform target = new GameObject("Target").transform;
        GOFollowOtherObject follower = Make<GOFollowOtherObject>("Follower", f =>
        {
            f.other = target;
            f.followRotation = true;
            f.positionDisplacement = Vector3.up;
        });
        GOCopyReferencePositionByAxis copier = Make<GOCopyReferencePositionByAxis>("Copier", c =>
        {
            c.reference = target;
            c.useLocalSpace = false;
            c.percToCopyOnX = 0.3f;
            c.percToCopyOnZ = 1f;
        });
        // The floater is parented to Anchor, so its local position measures how far it strays from
        // its place.
        Transform floater = Make<GOFloatAroundParent>("Floater", null, new GameObject("Anchor").transform).transform;
        target.position = new Vector3(10f, 5f, 2f);
        target.rotation = Quaternion.Euler(0f, 45f, 0f);

        float farthest = 0f;
        for (int i = 0; i < 70; i++)
        {
            Engine.Step();
            farthest = Mathf.Max(farthest, Mathf.Abs(floater.localPosition.x), Mathf.Abs(floater.localPosition.y), Mathf.Abs(floater.localPosition.z));
        }
        // 70 frames at 90 degrees a second, from 30; in four steps a turn (a step per second) it is on the second step.
        Assert.Equal(30f + 105f, spin.transform.eulerAngles.y, tolerance: 1e-2f);
        Assert.Equal(90f, stepper.transform.eulerAngles.y, tolerance: 1e-2f);
        // The follower holds the target's position plus positionDisplacement, one unit up, and
        // with followRotation it also takes the target's rotation.
        Near(target.position + Vector3.up, follower.transform.position);
        Assert.True(Quaternion.Angle(target.rotation, follower.transform.rotation) < 0.01f);
        // The copier takes 30% of the target's x (10 gives 3) and all of its z (2). No share is
        // set for y, so y stays 0.
        Near(new Vector3(3f, 0f, 2f), copier.transform.position);
        // Floating stays within half its distance of its place on each axis.
        Assert.InRange(farthest, 0.001f, 0.05f);

        // Enabled again, a rotation restarts from its first angle.
        spin.gameObject.SetActive(false);
        // Turning the object off and on puts the angle back to startAngle, 30.
        spin.gameObject.SetActive(true);
        Assert.Equal(30f, spin.transform.eulerAngles.y, tolerance: 1e-2f);
    }

    [Fact]
    public void FacingFallingAndCanvasesFollowTheCameraAndViewpoints()
    {
        LessonScene.CameraRig();
        LessonScene.Steps(LessonScene.Step<SSStub>("Falling"), LessonScene.Step<SSStub>("Landed"));
        Transform cam = MainCameraManager.mainCam.transform;
        GOAlwaysFaceCamera face = Make<GOAlwaysFaceCamera>("Face", f => f.transform.position = new Vector3(0f, -2f, -3f));
        GOAlwaysFaceCamera level = Make<GOAlwaysFaceCamera>("Level", f =>
        {
            f.lockY = true;
            f.offsets = new Vector3(0f, 90f, 0f);
            f.transform.position = new Vector3(0f, -2f, -3f);
        });
        Transform canvas = Make<WorldCanvasPositioner>("WorldCanvas").transform;
        Engine.Step();
        // Face points its forward straight at the camera.
        Near((cam.position - face.transform.position).normalized, face.transform.forward);
        // Locked to its up axis it stays level, then turns its offset of 90 degrees to the right.
        Vector3 flat = cam.position - level.transform.position;
        flat.y = 0f;
        Near(Quaternion.Euler(0f, 90f, 0f) * flat.normalized, level.transform.forward);

        Viewpoint vp = Viewpoint.AddViewpoint(new GameObject("Tower"), "Top", new Vector3(2f, 1f, -3f), Vector3.zero);
        MainCameraManager.SelectViewpoint(vp);
        Near(new Vector3(2f, 2f, -3.75f), canvas.position);
        Engine.Run(60);

        // A falling object copied from its template carries the camera with it until it lands on the ground.
        BoxCollider ground = new GameObject("Ground").AddComponent<BoxCollider>();
        VRFallingObject template = Make<VRFallingObject>("Rock", f =>
        {
            f.viewpoint = vp;
            f.groundCollider = ground;
            f.stepAfterCollision = "Landed";
            f.gameObject.AddComponent<BoxCollider>();
            f.transform.position = new Vector3(0f, 10f, 0f);
        }, active: false);
        // Activating the creator copies the inactive template at once, and the copy is found under
        // the (Clone) name Unity gives instantiated objects.
        Make<VRCreateFallingObject>("Creator", c => c.fallingObject = template.gameObject);
        GameObject rock = GameObject.Find("Rock(Clone)");
        Near(template.transform.position, rock.transform.position);
        Engine.Step();
        Vector3 offset = vp.cameraFocus.position - MainCameraManager.camHolderTransform.position;
        rock.transform.position = new Vector3(0f, 4f, 0f);
        Engine.Step();
        // After the rock drops to y 4, the camera holder sits on it and the focus keeps its
        // earlier offset, so the focus moved along with the holder.
        Near(rock.transform.position, MainCameraManager.camHolderTransform.position);
        Near(offset, vp.cameraFocus.position - MainCameraManager.camHolderTransform.position);

        // A collider other than groundCollider leaves the step at Falling.
        rock.SendMessage("OnCollisionEnter", new Collision(face.gameObject.AddComponent<BoxCollider>()));
        Engine.Step();
        Assert.Equal("Falling", SceneSetupManager.GetSelectedStepID());
        rock.SendMessage("OnCollisionEnter", new Collision(ground));
        Engine.Step();
        Assert.Equal("Landed", SceneSetupManager.GetSelectedStepID());
        // Landing also destroys the copy, and a destroyed Unity object compares equal to null.
        Assert.True(rock == null);
    }

    [Fact]
    public void MaterialsScrollTileByDistanceAndShiftTheirQueue()
    {
        Material shared = new Material(Shader.Find("Standard"));
        GOAnimateMaterialOffset scroller = Make<GOAnimateMaterialOffset>("Belt", a =>
        {
            a.gameObject.AddComponent<MeshRenderer>().sharedMaterial = shared;
            a.setTiling = true;
        });
        Transform end = new GameObject("End").transform;
        ControlTexTillingBasedOnDistance tiler = Make<ControlTexTillingBasedOnDistance>("Tiler", t =>
        {
            t.obj1 = new GameObject("Start").transform;
            t.obj2 = end;
            t.materialAnimators = new[] { scroller };
        });
        end.position = new Vector3(0.2f, 0f, 0f);
        Engine.Run(30);
        // Renderer.material returns this renderer's own instance, not the shared material.
        Material belt = scroller.GetComponent<Renderer>().material;
        // Half a second of scrolling has moved the offset to (1, 0.5).
        Assert.Equal(1f, belt.mainTextureOffset.x, tolerance: 1e-3f);
        Assert.Equal(0.5f, belt.mainTextureOffset.y, tolerance: 1e-3f);
        // Distance 0.2 between 0.05 and 0.5 maps to 0.15 / 0.45 of the way from 1 to 3 tiles.
        Assert.Equal(1f + 2f * 0.15f / 0.45f, belt.mainTextureScale.x, tolerance: 1e-3f);
        // Beyond the maximum distance the tiling is the most, or the least when inverted.
        end.position = new Vector3(1f, 0f, 0f);
        Engine.Run(2);
        // At distance 1 the tiling stops at its maximum of 3.
        Assert.Equal(3f, belt.mainTextureScale.y, tolerance: 1e-3f);
        tiler.inverted = true;
        end.position = new Vector3(2f, 0f, 0f);
        Engine.Run(2);
        // Inverted, a distance of 2 gives the least tiling, 1.
        Assert.Equal(1f, belt.mainTextureScale.y, tolerance: 1e-3f);

        MeshRenderer other = new GameObject("Other").AddComponent<MeshRenderer>();
        other.sharedMaterial = shared;
        Make<GOAlterMaterialRenderQueue>("Overlay", q =>
        {
            q.gameObject.AddComponent<MeshRenderer>().sharedMaterial = shared;
            q.valueToAdd = 10;
        });
        Engine.Step();
        // Overlay's own material copy moves up by 10 from 2000, while the shared material, still
        // used by Other, stays at 2000.
        Assert.Equal(2010, GameObject.Find("Overlay").GetComponent<Renderer>().material.renderQueue);
        Assert.Equal(2000, other.sharedMaterial.renderQueue);
    }

    [Fact]
    public void EventsTimersAnimationSliderAndAmbient()
    {
        int enabled = 0, disabled = 0, entered = 0, left = 0;
        GOOnEnableExecuteEvent signal = Make<GOOnEnableExecuteEvent>("Signal", s =>
        {
            s.enableEvent.AddListener(() => enabled++);
            s.disableEvent.AddListener(() => disabled++);
            s.gameObject.AddComponent<GOShutOffAfterSeconds>().waitTime = 0.5f;
        });
        // The shut-off waits 0.5 seconds, or 30 frames, so the object is still on after 29 frames
        // and off after 31.
        Engine.Run(29);
        Assert.True(signal.gameObject.activeSelf);
        Engine.Run(2);
        Assert.False(signal.gameObject.activeSelf);
        // One enable comes from activation and one disable from the shut-off.
        Assert.Equal((1, 1), (enabled, disabled));
        // Each enable waits the full time again; the destroying one is gone after it.
        signal.GetComponent<GOShutOffAfterSeconds>().alsoDestroySelf = true;
        signal.gameObject.SetActive(true);
        Engine.Run(31);
        // The second wait ends in destruction, which still adds one more disable to the count.
        Assert.True(signal == null);
        Assert.Equal((2, 2), (enabled, disabled));

        GOOnColliderEnterExecuteEvent pad = Make<GOOnColliderEnterExecuteEvent>("Pad", p =>
        {
            p.collisionGORequiredName = "Ball";
            p.useTrigger = false;
            p.enterEvent.AddListener(() => entered++);
            p.leaveEvent.AddListener(() => left++);
        });
        Collider ball = new GameObject("Ball").AddComponent<BoxCollider>(), rock = new GameObject("Rock").AddComponent<BoxCollider>();
        pad.SendMessage("OnCollisionEnter", new Collision(ball));
        pad.SendMessage("OnCollisionEnter", new Collision(rock));
        pad.SendMessage("OnTriggerEnter", ball);
        pad.SendMessage("OnCollisionExit", new Collision(ball));
        // Only Ball's collision counts. Rock has the wrong name, and the trigger is ignored
        // because useTrigger is false. Ball's exit gives the one leave.
        Assert.Equal((1, 1), (entered, left));

        Slider slider = new GameObject("Slider").AddComponent<Slider>();
        slider.value = 0.3f;
        Animator shown = new GameObject("Shown").AddComponent<Animator>();
        Animator hidden = Make<Animator>("Hidden", null, null, false);
        Make<ControlAnimationBySlider>("Scrub", c =>
        {
            c.mySlider = slider;
            c.animationName = "Open";
            c.myAnimators = new[] { shown, hidden };
        });
        Engine.Run(2);
        // Active animators play Open with the slider's value as normalised time, while the
        // inactive one is left alone.
        Assert.True(shown.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        Assert.Equal(0.3f, shown.GetCurrentAnimatorStateInfo(0).normalizedTime);
        Assert.False(hidden.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        hidden.gameObject.SetActive(true);
        slider.value = 0.7f;
        // Once active, the hidden animator takes the new value before any frame runs.
        Assert.Equal(0.7f, hidden.GetCurrentAnimatorStateInfo(0).normalizedTime);

        GameObject surroundings = new GameObject("Surroundings");
        Make<AmbientManager>("Ambient", a => a.ambientGO = surroundings);
        // The static call hides the ambientGO of the AmbientManager in the scene.
        AmbientManager.SetAmbientVisibility(false);
        Assert.False(surroundings.activeSelf);
    }
}

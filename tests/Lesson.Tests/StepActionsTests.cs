/*
 * Builds small scenes of step holders through LessonScene and moves between steps with
 * SceneSetupManager.SelectStepByID or the Next and Prev buttons, checking each step action's
 * effect on entry and its undo on exit. A holder can carry several actions, and the asserts are
 * grouped by the step that is current. The Model helper builds a three-part object whose
 * MOHighlight, MOColoredDetails and MOShowCutted components are driven by the SSHighlight,
 * SSColorDetails and SSShowCutted actions. Recorder steps borrowed from LessonStepsTests log
 * enter, exit and interrupt calls, so the tests can count which holder received them and when.
 * Engine.Step and Engine.Run advance frames for actions that work over time: fixated poses, audio
 * sequences and delays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The step actions change the scene's objects when their step is entered and undo it when it is left.
/// </summary>
public class StepActionsTests : LessonTest
{
    /// <summary>
    /// Exact channel values let Assert.Equal compare the colours the steps set; alpha takes Color's
    /// default of 1.
    /// </summary>
    static readonly Color Red = new Color(1f, 0f, 0f), Green = new Color(0f, 1f, 0f);

    /// <summary>
    /// One holder carries five actions: activate, deactivate, pose, material and texture. Entering
    /// A applies all of them, and selecting B reverses each one.
    /// </summary>
    [Fact]
    public void ObjectStepsApplyOnEnterAndUndoOnExit()
    {
        LessonScene.CameraRig();
        // shown starts inactive and hidden starts active, so activation and the deactivate flag
        // each produce a visible change.
        GameObject shown = Inactive("Shown"), hidden = new GameObject("Hidden"), moved = new GameObject("Moved");
        // wood is named so the exit check can recognise the restored material by name; glass keeps
        // the default name.
        Material wood = new Material(Shader.Find("Standard")) { name = "Wood" }, glass = new Material(Shader.Find("Standard"));
        Renderer swapped = Mesh("Swapped", wood), painted = Mesh("Painted", wood);
        Texture2D plain = new Texture2D(2, 2), marked = new Texture2D(4, 4);
        // Setting the texture through material gives painted its own instance, and the texture
        // action's undo must put plain back on that instance.
        painted.material.mainTexture = plain;
        // The step is created with an SSActivateGOs as its first action; the lambda configures it
        // and adds the other actions to the same holder.
        StepSetupObjs a = LessonScene.Step<SSActivateGOs>("A", s =>
        {
            // An unassigned entry is skipped on enter and on exit.
            s.objectsToActivate = new[] { null, shown };
            Add<SSActivateGOs>(s, h => { h.objectsToActivate = new[] { hidden }; h.deactivate = true; });
            // fixate asks the action to keep restoring this pose while the step is current:
            // position (1, 2, 3) and a 90 degree turn about y.
            Add<SSSetTransformPosition>(s, p => { p.target = moved.transform; p.position = new Vector3(1, 2, 3); p.rotation = Quaternion.Euler(0, 90, 0); p.fixate = true; });
            Add<SSChangeMaterial>(s, m => m.setups = new[] { new StepMaterialSetup { renderer = swapped, mat = glass } });
            Add<SSChangeTexture>(s, t => { t.targetMesh = painted.gameObject; t.newTexture = marked; });
        });
        // The asserts straight after this call expect A, the first step given, to be entered
        // already.
        LessonScene.Steps(a, LessonScene.Step<SSActivateGOs>("B"));
        Assert.True(shown.activeSelf);
        Assert.False(hidden.activeSelf);
        Assert.Same(glass, swapped.sharedMaterial);
        Assert.Same(marked, painted.sharedMaterial.mainTexture);
        // Moving the object away for one frame tests fixation. localPosition equals the world
        // position here because moved has no parent.
        moved.transform.position = Vector3.zero;
        Engine.Step();
        // Fixated: the pose comes back after anything else moves it.
        Assert.Equal(new Vector3(1, 2, 3), moved.transform.localPosition);
        Assert.Equal(90f, moved.transform.eulerAngles.y, 3);

        // Leaving A for B runs the exit of every action on A's holder.
        SceneSetupManager.SelectStepByID("B");
        // Once the step is left the pose is no longer held, so three frames later the object still
        // sits where it was put.
        moved.transform.position = Vector3.zero;
        Engine.Run(3);
        Assert.Equal(Vector3.zero, moved.transform.position);
        Assert.False(shown.activeSelf);
        Assert.True(hidden.activeSelf);
        // The swapped renderer is expected back on an instance of wood, named with Unity's "
        // (Instance)" suffix, rather than on the wood object itself.
        Assert.Equal("Wood (Instance)", swapped.sharedMaterial.name);
        Assert.Same(plain, painted.sharedMaterial.mainTexture);
    }

    /// <summary>
    /// SSHighlight recolours the whole mesh with an unlit shader, SSColorDetails shows the detail
    /// part with an outline colour, and SSShowCutted swaps the whole mesh for the cut part. Leaving
    /// the step restores the original material object and hides the added parts.
    /// </summary>
    [Fact]
    public void ModelStepsHighlightColourAndCutTheModelAndRestoreIt()
    {
        LessonScene.CameraRig();
        GameObject heart = Model(out Renderer mesh, out Renderer detail, out GameObject cut);
        // Kept by reference so the restore can be checked with Assert.Same, not by colour.
        Material original = mesh.sharedMaterial;
        LessonScene.Steps(ModelStep("A", heart), LessonScene.Step<SSActivateGOs>("B"));
        Assert.Equal(Red, mesh.sharedMaterial.color);
        Assert.Equal("Custom/UnlitDiffuse", mesh.sharedMaterial.shader.name);
        Assert.True(detail.gameObject.activeSelf);
        Assert.Equal(Green, detail.sharedMaterial.GetColor("_OutlineColor"));
        Assert.True(cut.activeSelf);
        Assert.False(mesh.gameObject.activeSelf);

        SceneSetupManager.SelectStepByID("B");
        Assert.Same(original, mesh.sharedMaterial);
        Assert.False(detail.gameObject.activeSelf);
        Assert.False(cut.activeSelf);
        Assert.True(mesh.gameObject.activeSelf);

        // A highlight asked again in its colour is taken off; a hex colour sets it.
        MOHighlight highlight = heart.GetComponent<MOHighlight>();
        // Called on the component directly, outside any step, after the step's red highlight has
        // already been removed.
        highlight.HighlightWithHex("#00FF00");
        Assert.Equal(Green, mesh.sharedMaterial.color);
        highlight.Highlight(Green);
        Assert.Same(original, mesh.sharedMaterial);

        // The details show in the colour set on them, and a second call takes them off.
        MOColoredDetails details = heart.GetComponent<MOColoredDetails>();
        // Replaces the Green that the step used earlier.
        details.detailColor = Red;
        details.ShowDetails();
        Assert.Equal(Red, detail.sharedMaterial.GetColor("_OutlineColor"));
        details.ShowDetails();
        Assert.False(detail.gameObject.activeSelf);
    }

    /// <summary>
    /// Step B is built from A's first holder, so moving from A to B keeps the highlight, the
    /// details, the cut and the glass box. Only leaving for C, which does not hold it, undoes them.
    /// </summary>
    [Fact]
    public void AHolderKeptAcrossTwoStepsKeepsItsEffectUntilLeft()
    {
        LessonScene.CameraRig();
        GameObject heart = Model(out Renderer mesh, out Renderer detail, out GameObject cut);
        Material original = mesh.sharedMaterial, glass = new Material(Shader.Find("Standard")) { name = "Glass" };
        Renderer box = Mesh("Box", new Material(Shader.Find("Standard")) { name = "Wood" });
        StepSetupObjs a = ModelStep("A", heart, s => Add<SSChangeMaterial>(s, m => m.setups = new[] { new StepMaterialSetup { renderer = box, mat = glass } }));
        LessonScene.Steps(a, new StepSetupObjs("B", a.setupObjs[0]), LessonScene.Step<SSActivateGOs>("C"));
        SceneSetupManager.SelectStepByID("B");
        Assert.Equal(Red, mesh.sharedMaterial.color);
        Assert.True(detail.gameObject.activeSelf);
        Assert.True(cut.activeSelf);
        // StartsWith tolerates an instance copy, whose name gains Unity's " (Instance)" suffix.
        Assert.StartsWith("Glass", box.sharedMaterial.name);

        SceneSetupManager.SelectStepByID("C");
        Assert.Same(original, mesh.sharedMaterial);
        Assert.False(detail.gameObject.activeSelf);
        Assert.StartsWith("Wood", box.sharedMaterial.name);
    }

    /// <summary>
    /// Door gets entry and exit states at speed 2. Lid gets only an entry state, at speed 0 with
    /// timeToRewind 0.5, and the assert reads that back as normalizedTime 0.5.
    /// </summary>
    [Fact]
    public void AnimationSoundInstanceAndSceneStepsFollowTheStep()
    {
        LessonScene.CameraRig();
        Animator door = new GameObject("Door").AddComponent<Animator>(), lid = new GameObject("Lid").AddComponent<Animator>();
        AudioSource voice = new GameObject("Voice").AddComponent<AudioSource>();
        // first lasts one second and second half a second: 44100 and 22050 mono samples at 44100
        // Hz.
        AudioClip first = AudioClip.Create("First", 44100, 1, 44100, false), second = AudioClip.Create("Second", 22050, 1, 44100, false);
        GameObject marker = new GameObject("Marker");
        StepSetupObjs a = LessonScene.Step<SSAnimator>("A", s =>
        {
            s.animators.Add(new AnimatorSetup { target = door, enter = "Open", exit = "Close", speed = 2 });
            s.animators.Add(new AnimatorSetup { target = lid, enter = "Lift", speed = 0, timeToRewind = 0.5f });
            Add<SSAnimatorBoolParameter>(s, b => { b.myAnimator = door; b.myParameterName = "Lit"; b.enterValue = true; b.exitValue = false; });
            Add<SSAudioSourcePlayer>(s, p => { p.source = voice; p.clipsToPlayConsecutevely = new[] { first, second }; });
            // The copy is parented under the main camera, where the test later finds it by the
            // name Unity gives clones.
            Add<SSInstantiate>(s, i => { i.PrefabToInstantiate = marker; i.setMainCameraAsParent = true; });
        });
        // B changes scene on enter, so selecting B is expected to make the scene named Next
        // active.
        LessonScene.Steps(a, LessonScene.Step<SSChangeSceneOnEnter>("B", s => s.sceneToLoad = "Next"));
        Assert.True(door.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        Assert.Equal(2f, door.speed);
        Assert.True(door.GetBool("Lit"));
        Assert.Equal(0.5f, lid.GetCurrentAnimatorStateInfo(0).normalizedTime);
        Transform copy = MainCameraManager.mainCam.transform.Find("Marker(Clone)");
        Assert.NotNull(copy);
        Assert.Same(first, voice.clip);
        Engine.Run(30);
        // A refresh halfway through the first clip starts the clips over, one sequence on the source.
        a.setupObjs[0].GetComponent<SSAudioSourcePlayer>().RefreshStep();
        // After the refresh, the first clip is expected to still be on the source 40 frames later,
        // and the second clip, still playing, after another 45.
        Engine.Run(40);
        Assert.Same(first, voice.clip);
        Engine.Run(45);
        Assert.Same(second, voice.clip);
        Assert.True(voice.isPlaying);

        SceneSetupManager.SelectStepByID("B");
        Engine.Step();
        Assert.True(door.GetCurrentAnimatorStateInfo(0).IsName("Close"));
        Assert.False(door.GetBool("Lit"));
        Assert.False(voice.isPlaying);
        // Compared with == rather than Assert.Null because Unity's overloaded equality reports a
        // destroyed object as null while the reference is still set.
        Assert.True(copy == null);
        Assert.Equal("Next", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// SSExecuteEvents raises its enter, exit and interrupt UnityEvents. SSExecuteRandomStepSetup
    /// hands the same calls to one of two recorder holders, and SSDelayedSetup hands them to the
    /// late recorder after a delay. The run goes Start, then A via Next, B via Next, and back to A
    /// via Prev.
    /// </summary>
    [Fact]
    public void EventRandomAndDelayedStepsHandOnTheirCalls()
    {
        LessonScene.CameraRig();
        List<string> events = new List<string>();
        StepSetupObjs red = LessonScene.Step<LessonStepsTests.SSRecorder>("Red"), blue = LessonScene.Step<LessonStepsTests.SSRecorder>("Blue");
        StepSetupObjs late = LessonScene.Step<LessonStepsTests.SSRecorder>("Late");
        StepSetupObjs a = LessonScene.Step<SSExecuteEvents>("A", s =>
        {
            s.enterEvent.AddListener(() => events.Add("enter"));
            s.exitEvent.AddListener(() => events.Add("exit"));
            s.interruptEvent.AddListener(() => events.Add("interrupt"));
            Add<SSExecuteRandomStepSetup>(s, r => r.stepSetupOptions = new List<StepSetupRandomOption>
            {
                new StepSetupRandomOption { stepSetups = red.setupObjs }, new StepSetupRandomOption { stepSetups = blue.setupObjs }
            });
            Add<SSDelayedSetup>(s, d => { d.dependents = late.setupObjs.ToArray(); d.delayForSlow = 0.5f; });
        });
        // Starting on Start means A is entered by a click on Next.
        LessonScene.Steps(LessonScene.Step<SSActivateGOs>("Start"), a, LessonScene.Step<SSActivateGOs>("B"));
        Engine.Step();
        LessonScene.Click(GameObject.Find("NextBtn"));
        // One option, drawn at random, gets all the calls until the next enter.
        List<string> picked = Calls(red).Count > 0 ? Calls(red) : Calls(blue), lateCalls = Calls(late);
        Assert.Empty(lateCalls);
        // With delayForSlow at 0.5, the late enter only arrives after frames have run.
        Engine.Run(30);
        Assert.Equal(new[] { "enter" }, lateCalls);

        LessonScene.Click(GameObject.Find("NextBtn"));
        LessonScene.Click(GameObject.Find("PrevBtn"));
        // Next then Prev: leaving A gives exit and interrupt, and coming back gives a fresh enter.
        Assert.Equal(new[] { "enter", "exit", "interrupt", "enter" }, events);
        Assert.Equal(new[] { "enter", "exit", "interrupt" }, picked.GetRange(0, 3));
        // The first option drawn holds enter, exit and interrupt, and the second enter goes to
        // whichever option the new draw picks, so there are 3 + 1 = 4 calls across both recorders.
        Assert.Equal(4, Calls(red).Count + Calls(blue).Count);
        // No frames run after Prev, so the delayed second enter has not reached late yet.
        Assert.Equal(new[] { "enter", "exit", "interrupt" }, lateCalls);
    }

    /// <summary>
    /// With alwaysTrigger off and only Slow listed, arriving at A from Slow holds the enter back.
    /// Leaving early for Fast delivers that enter together with exit and interrupt. Arriving again
    /// from Fast delivers the enter at once, making four calls.
    /// </summary>
    [Fact]
    public void ADelayedSetupWaitsOnlyWhenComingFromAListedStepAndCompletesWhenLeftEarly()
    {
        LessonScene.CameraRig();
        StepSetupObjs late = LessonScene.Step<LessonStepsTests.SSRecorder>("Late");
        LessonScene.Steps(LessonScene.Step<SSActivateGOs>("Slow"), LessonScene.Step<SSActivateGOs>("Fast"), LessonScene.Step<SSDelayedSetup>("A", d =>
        {
            d.dependents = late.setupObjs.ToArray();
            d.alwaysTrigger = false;
            d.stepsToTriggerSlowTransition = new List<string> { "Slow" };
        }));
        SceneSetupManager.SelectStepByID("A");
        Assert.Empty(Calls(late));
        SceneSetupManager.SelectStepByID("Fast");
        Assert.Equal(new[] { "enter", "exit", "interrupt" }, Calls(late));
        SceneSetupManager.SelectStepByID("A");
        Assert.Equal(4, Calls(late).Count);
    }

    /// <summary>
    /// Returns the live call list of the recorder on the step's first holder.
    /// </summary>
    static List<string> Calls(StepSetupObjs step) => step.setupObjs[0].GetComponent<LessonStepsTests.SSRecorder>().calls;

    // Another step action on the same holder, set before the holder wakes.
    static void Add<T>(Component holder, System.Action<T> setup) where T : StepSetupObj => setup(holder.gameObject.AddComponent<T>());

    /// <summary>
    /// The object is switched off as soon as it is made, so components added to it do not wake
    /// until it is switched on.
    /// </summary>
    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// sharedMaterial is assigned, not material, so no instance is created here.
    /// </summary>
    static Renderer Mesh(string name, Material material)
    {
        Renderer r = new GameObject(name).AddComponent<MeshRenderer>();
        r.sharedMaterial = material;
        return r;
    }

    // A model with a whole mesh, a detail and a cut-open part, found by their names.
    static GameObject Model(out Renderer mesh, out Renderer detail, out GameObject cut)
    {
        // The model stays inactive until the parts are parented and the components added, so the
        // components wake with all three named children in place.
        GameObject model = Inactive("Heart");
        mesh = Mesh("HeartMesh", new Material(Shader.Find("Standard")) { name = "Wood" });
        detail = Mesh("DetailVeins", new Material(Shader.Find("Standard")));
        cut = Mesh("HeartCutted", new Material(Shader.Find("Standard"))).gameObject;
        // cut is passed as its transform so that all three parts fit one Component array.
        foreach (Component part in new Component[] { mesh, detail, cut.transform })
        {
            part.transform.SetParent(model.transform, false);
        }
        model.AddComponent<MOHighlight>();
        model.AddComponent<MOColoredDetails>();
        model.AddComponent<MOShowCutted>();
        model.SetActive(true);
        return model;
    }

    /// <summary>
    /// The step's first action highlights the model in Red, and colour-detail (Green) and cut
    /// actions are added to the same holder. more lets a caller add further actions.
    /// </summary>
    static StepSetupObjs ModelStep(string id, GameObject model, System.Action<SSHighlight> more = null) => LessonScene.Step<SSHighlight>(id, s =>
    {
        s.highlights = new[] { new HighlightSetup { go = model.GetComponent<MOHighlight>(), color = Red } };
        Add<SSColorDetails>(s, d => d.highlights = new[] { new ColorDetailSetup { go = model.GetComponent<MOColoredDetails>(), color = Green } });
        Add<SSShowCutted>(s, c => c.cuts = new[] { model.GetComponent<MOShowCutted>() });
        more?.Invoke(s);
    });
}

/*
 * Tests select steps in several ways and check both the selection and the calls each holder
 * received. Steps are chosen through the Next and Prev buttons, by ID, by clicking scene objects,
 * by a step that selects another, and by loading an additive scene. SSRecorder holders log enter,
 * exit, interrupt and refresh in order, so a holder shared by two steps shows what carries over
 * between them and when interrupts land. LessonScene builds the steps, while AddSteps, Clickable
 * and ClickOn build the scene objects and mouse input the other cases need.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The step holders are entered, exited, refreshed and interrupted as the steps are selected.
/// </summary>
public class LessonStepsTests : LessonTest
{
    /// <summary>
    /// Records the calls the step manager makes on a holder.
    /// </summary>
    public class SSRecorder : StepSetupObj
    {
        public List<string> calls = new List<string>();
        public override void EnterStep() { calls.Add("enter"); }
        public override void ExitStep() { calls.Add("exit"); }
        public override void InterruptStep() { calls.Add("interrupt"); }
        public override void RefreshStep() { calls.Add("refresh"); }
    }

    [Fact]
    public void NextAndPrevButtonsWalkTheStepsAndDriveTheirHolders()
    {
        LessonScene.CameraRig();
        // Step C holds B's holder first and then A's, so going from B to C keeps B's holder and
        // brings A's back.
        StepSetupObjs a = LessonScene.Step<SSRecorder>("A"), b = LessonScene.Step<SSRecorder>("B");
        StepSetupObjs both = new StepSetupObjs("C", b.setupObjs[0]);
        both.setupObjs.Add(a.setupObjs[0]);
        LessonScene.Steps(a, b, both);
        SSRecorder recA = a.setupObjs[0].GetComponent<SSRecorder>(), recB = b.setupObjs[0].GetComponent<SSRecorder>();
        // The first frame selects the first step, A, which enters its holder.
        Engine.Step();
        Assert.Equal("A", SceneSetupManager.GetSelectedStepID());
        // On the first step the Prev button is either absent or hidden.
        Assert.False(GameObject.Find("PrevBtn") != null && GameObject.Find("PrevBtn").activeInHierarchy);

        LessonScene.Click(GameObject.Find("NextBtn"));
        Assert.Equal("B", SceneSetupManager.GetSelectedStepID());
        // Moving forward defers the interrupt of the left holder to the next selection.
        Assert.Equal(new[] { "enter", "exit" }, recA.calls);
        Assert.Equal(new[] { "enter" }, recB.calls);

        LessonScene.Click(GameObject.Find("NextBtn"));
        // A's interrupt from being left now arrives before A is entered again for C. B's holder
        // stays in use and is refreshed rather than entered.
        Assert.Equal(new[] { "enter", "exit", "interrupt", "enter" }, recA.calls);
        Assert.Equal(new[] { "enter", "refresh" }, recB.calls);
        // C is the last step, so there is no Next button.
        Assert.False(GameObject.Find("NextBtn") != null);

        LessonScene.Click(GameObject.Find("PrevBtn"));
        Assert.Equal("B", SceneSetupManager.GetSelectedStepID());
        // Going back interrupts at once.
        Assert.Equal(new[] { "enter", "exit", "interrupt", "enter", "exit", "interrupt" }, recA.calls);
    }

    [Fact]
    public void AnUnknownStepIdKeepsTheSelection()
    {
        LessonScene.CameraRig();
        LessonScene.Steps(LessonScene.Step<SSRecorder>("A"), LessonScene.Step<SSRecorder>("B"));
        SceneSetupManager.SelectStepByID("B");
        // Z names no step, so the selection and the last finished setup both stay at B.
        SceneSetupManager.SelectStepByID("Z");
        Assert.Equal("B", SceneSetupManager.GetSelectedStepID());
        Assert.Equal("B", StepSetupManager.GetLastSetupDone());
    }

    [Fact]
    public void AManagerObjectWithoutItsScriptGetsOneManager()
    {
        // Only a named GameObject exists. After the query it carries exactly one
        // SceneSetupManager, and the last setup is empty.
        new GameObject("StepSetupManager");
        Assert.Equal(string.Empty, StepSetupManager.GetLastSetupDone());
        Assert.Single(GameObject.Find("StepSetupManager").GetComponents<SceneSetupManager>());
    }

    [Fact]
    public void AnAdditiveSceneAddsItsStepsAndTheyLeaveWithIt()
    {
        LessonScene.CameraRig();
        GameObject extra = null;
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> load = (scene, mode) =>
        {
            // The host loads the scene's objects: a holder of the steps X and Y.
            extra = AddSteps(LessonScene.Step<SSRecorder>("X"), LessonScene.Step<SSRecorder>("Y"));
        };
        UnityEngine.Events.UnityAction<Scene> unload = scene => Object.Destroy(extra);
        // SceneManager's events are static, so the handlers are removed in finally to keep them
        // from reaching later tests.
        SceneManager.sceneLoaded += load;
        SceneManager.sceneUnloaded += unload;
        try
        {
            // Entering B loads Extra additively and selects X once the scene has loaded, and
            // selecting A later unloads Extra.
            LessonScene.Steps(LessonScene.Step<SSRecorder>("A"), LessonScene.Step<SSLoadSceneAssetsAdditive>("B", s =>
            {
                s.sceneToLoadAdditively = "Extra";
                s.stepToSelectAfterLoad = "X";
                s.stepToTriggerUnload = "A";
            }));
            Engine.Step();
            LessonScene.Click(GameObject.Find("NextBtn"));
            Assert.True(SceneManager.GetSceneByName("Extra").isLoaded);
            Assert.Equal("X", SceneSetupManager.GetSelectedStepID());
            LessonScene.Click(GameObject.Find("NextBtn"));
            Assert.Equal("Y", SceneSetupManager.GetSelectedStepID());
            // Steps added later by another holder leave the selection alone.
            AddSteps(LessonScene.Step<SSRecorder>("W"));
            Engine.Step();
            Assert.Equal("Y", SceneSetupManager.GetSelectedStepID());

            // Back to X, whose previous is the lesson's first step, which unloads the scene.
            LessonScene.Click(GameObject.Find("PrevBtn"));
            // The second Prev goes from X to A, which unloads Extra, and the unload handler
            // destroys the holder of X and Y.
            LessonScene.Click(GameObject.Find("PrevBtn"));
            Assert.Equal("A", SceneSetupManager.GetSelectedStepID());
            Assert.False(SceneManager.GetSceneByName("Extra").isLoaded);
            Assert.False(SceneSetupManager.HasStepWithID("X"));
            // With X and Y gone, A is followed by B again.
            Assert.Equal("B", SceneSetupManager.PeekFollowingStepID("A"));
        }
        finally
        {
            SceneManager.sceneLoaded -= load;
            SceneManager.sceneUnloaded -= unload;
        }
    }

    [Fact]
    public void AClickOnAnObjectSelectsItsStepAndAStepCanSelectAnother()
    {
        LessonScene.CameraRig();
        StepSetupObjs a = LessonScene.Step<SSRecorder>("A"), c = LessonScene.Step<SSRecorder>("C");
        // B's holder carries both the selector and a recorder, so B's own enter and exit are
        // logged.
        StepSetupObjs jump = LessonScene.Step<SSOnEnterSelectStep>("B", s => { s.stepToSelect = "C"; s.gameObject.AddComponent<SSRecorder>(); });
        LessonScene.Steps(a, jump, c, LessonScene.Step<SSRecorder>("D"));
        SSRecorder recA = a.setupObjs[0].GetComponent<SSRecorder>(), recJump = jump.setupObjs[0].GetComponent<SSRecorder>();
        SSRecorder recC = c.setupObjs[0].GetComponent<SSRecorder>();
        Collider box = Clickable("B", false);
        Engine.Step();
        ClickOn(box.gameObject);
        // B's selection finishes first, then C's: B is entered and left, C entered once.
        Assert.Equal("C", SceneSetupManager.GetSelectedStepID());
        Assert.Equal("C", StepSetupManager.GetLastSetupDone());
        // A is left when B is selected, and its interrupt arrives with C's selection.
        Assert.Equal(new[] { "enter", "exit", "interrupt" }, recA.calls);
        Assert.Equal(new[] { "enter", "exit" }, recJump.calls);
        Assert.Equal(new[] { "enter" }, recC.calls);
        // The clicked box stays enabled because its step, B, is no longer the selected one.
        Assert.True(box.enabled);
        Assert.True(GameObject.Find("NextBtn") != null);

        LessonScene.Click(GameObject.Find("NextBtn"));
        Assert.Equal("D", StepSetupManager.GetLastSetupDone());
        Assert.Equal(new[] { "enter", "exit" }, recC.calls);
        // B's interrupt arrives only when D is selected, and at that point C gets just its exit.
        Assert.Equal(new[] { "enter", "exit", "interrupt" }, recJump.calls);
    }

    [Fact]
    public void AClickOnTheSelectedStepsObjectRefreshesItOnlyWhereReselectIsAllowed()
    {
        LessonScene.CameraRig();
        StepSetupObjs a = LessonScene.Step<SSRecorder>("A");
        LessonScene.Steps(a, LessonScene.Step<SSRecorder>("B"));
        // once may select A only when A is not selected, again may select A even when it is, and
        // none names no step.
        Collider once = Clickable("A", false), again = Clickable("A", true), none = Clickable("", false);
        Engine.Step();
        Assert.False(once.enabled);
        Assert.False(none.GetComponent<GOClickToSelectStep>().enabled);
        ClickOn(again.gameObject);
        // Clicking again while A is selected refreshes A's holder instead of entering it a second
        // time.
        Assert.Equal(new[] { "enter", "refresh" }, a.setupObjs[0].GetComponent<SSRecorder>().calls);

        SceneSetupManager.SelectStepByID("B");
        // Leaving A turns once's collider back on.
        Assert.True(once.enabled);
    }

    // An object of a loaded scene that adds its steps to the lesson when it starts.
    static GameObject AddSteps(params StepSetupObjs[] steps)
    {
        GameObject go = new GameObject("Additive");
        // The object stays inactive until sceneSetup is set, so the component sees its steps when
        // it wakes.
        go.SetActive(false);
        go.AddComponent<AdditiveStepSetups>().sceneSetup = new List<StepSetupObjs>(steps);
        go.SetActive(true);
        return go;
    }

    // A box in front of the camera that selects a step when clicked.
    static Collider Clickable(string step, bool allowReselect)
    {
        GameObject go = new GameObject("Clickable" + step + allowReselect);
        go.SetActive(false);
        // The box sits five units along the camera's view, so a click at its screen point lands on
        // it.
        go.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 5f;
        GOClickToSelectStep click = go.AddComponent<GOClickToSelectStep>();
        click.stepToSelect = step;
        click.allowReselect = allowReselect;
        go.SetActive(true);
        return go.AddComponent<BoxCollider>();
    }

    // A left click through InputManager: the mouse over the object, pressed for a frame and released.
    static void ClickOn(GameObject go)
    {
        // Press and release fall on separate frames, so one frame sees the button down and the
        // next sees it up.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(go.transform.position));
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
        Engine.Step();
    }
}

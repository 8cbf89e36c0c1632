using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 1: the step holders are entered, exited, refreshed and interrupted as the steps are selected.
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
        StepSetupObjs a = LessonScene.Step<SSRecorder>("A"), b = LessonScene.Step<SSRecorder>("B");
        StepSetupObjs both = new StepSetupObjs("C", b.setupObjs[0]);
        both.setupObjs.Add(a.setupObjs[0]);
        LessonScene.Steps(a, b, both);
        SSRecorder recA = a.setupObjs[0].GetComponent<SSRecorder>(), recB = b.setupObjs[0].GetComponent<SSRecorder>();
        Engine.Step();
        Assert.Equal("A", SceneSetupManager.GetSelectedStepID());
        Assert.False(GameObject.Find("PrevBtn") != null && GameObject.Find("PrevBtn").activeInHierarchy);

        LessonScene.Click(GameObject.Find("NextBtn"));
        Assert.Equal("B", SceneSetupManager.GetSelectedStepID());
        // Moving forward defers the interrupt of the left holder to the next selection.
        Assert.Equal(new[] { "enter", "exit" }, recA.calls);
        Assert.Equal(new[] { "enter" }, recB.calls);

        LessonScene.Click(GameObject.Find("NextBtn"));
        Assert.Equal(new[] { "enter", "exit", "interrupt", "enter" }, recA.calls);
        Assert.Equal(new[] { "enter", "refresh" }, recB.calls);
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
        SceneSetupManager.SelectStepByID("Z");
        Assert.Equal("B", SceneSetupManager.GetSelectedStepID());
        Assert.Equal("B", StepSetupManager.GetLastSetupDone());
    }
}

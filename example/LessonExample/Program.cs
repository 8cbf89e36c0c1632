/*
 * Runs a five-step lesson without an editor. LessonScene builds the camera rig and the steps, and
 * Engine advances frames between inputs. Print is called after each action, so the output records
 * the selected step and the panel text at every stage. The exit code reports whether Engine
 * recorded any exception.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays Unity's part for one lesson scene. It builds the scene, runs frames, delivers input
/// (the navigation buttons, a mouse drag, a wheel turn, a quiz answer) and prints what the lesson shows.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        LessonScene.Open(Path.Combine(Path.GetTempPath(), "lesson-example"));
        MainCameraManager cameraRig = LessonScene.CameraRig();
        LessonScene.Steps(
            LessonScene.Step<SSShowContentText>("Intro", s => { s.textFileName = "Lesson01"; s.textID = "Intro"; }),
            LessonScene.Step<SSShowContentText>("Planets", s => { s.textFileName = "Lesson01"; s.textID = "Planets"; }),
            LessonScene.Step<SSShowContentText>("Empty", s => { s.textFileName = "Lesson01"; s.textID = string.Empty; }),
            LessonScene.Step<SSQuizUser>("Quiz", q => { q.quizFileName = "SolarQuiz"; q.questionCount = 2; q.randomOrder = false; }),
            LessonScene.Step<SSShowContentText>("End", s => { s.textFileName = "Lesson01"; s.textID = "Controls"; }));
        Engine.Run(3);
        Print("start");

        LessonScene.Click(GameObject.Find("NextBtn"));
        Print("NextBtn");
        LessonScene.Click(GameObject.Find("PrevBtn"));
        Print("PrevBtn");

        // The camera position is printed before and after each input. The 30 frames after the drag
        // and the wheel turn give any eased movement time to finish before the position is read.
        Transform cam = MainCameraManager.mainCam.transform;
        Console.WriteLine("camera at " + cam.position);
        LessonScene.Drag(0, new Vector2(640, 360), new Vector2(760, 400));
        Engine.Run(30);
        Console.WriteLine("after a drag, camera at " + cam.position);
        LessonScene.Wheel(0.5f);
        Engine.Run(30);
        Console.WriteLine("after a wheel turn, camera at " + cam.position);

        // An unknown id is selected on purpose, and Print then shows which step stays selected and
        // what the panel holds.
        SceneSetupManager.SelectStepByID("NoSuchStep");
        Engine.Step();
        Print("unknown step id");
        SceneSetupManager.SelectStepByID("Empty");
        Engine.Step();
        Print("empty text id");

        LessonScene.Click(GameObject.Find("NextBtn"));
        Print("NextBtn");
        // Two rounds match questionCount 2. With randomOrder off, the questions come in file
        // order, and each round clicks the button in the first alternative slot.
        for (int question = 0; question < 2; question++)
        {
            Console.WriteLine("quiz " + GameObject.Find("QuestionNumber").GetComponent<Text>().text + ": " + GameObject.Find("QuestionText").GetComponent<Text>().text);
            LessonScene.Click(GameObject.Find("Alternative1"));
        }
        // ScoreText holds right/answered as ShowPopup writes it, for example "1/2" when one of the
        // two clicks was correct.
        Console.WriteLine("quiz score: " + GameObject.Find("ScoreText").GetComponent<Text>().text);
        LessonScene.Click(GameObject.Find("PopupContinueBtn"));
        Print("quiz continue");

        foreach (Exception e in Engine.Exceptions)
        {
            Console.WriteLine("error: " + e);
        }
        // Every recorded exception is printed first. The program returns 1 if there was any,
        // otherwise 0.
        return Engine.Exceptions.Count == 0 ? 0 : 1;
    }

    static void Print(string what)
    {
        // Newlines are replaced by spaces so that each report stays on a single output line.
        Console.WriteLine("[" + what + "] step " + SceneSetupManager.GetSelectedStepID() + ": "
            + string.Join(" | ", LessonScene.PanelTexts()).Replace("\n", " "));
    }
}

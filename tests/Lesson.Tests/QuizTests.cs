using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A quiz step asks the questions of its exam, counts the answers and ends with a summary that offers a
/// review of the content and a continue.
/// </summary>
public class QuizTests : LessonTest
{
    // Steps Intro, Quiz (Exams/SolarQuiz, in file order) and End; the quiz is selected.
    static void Quiz(Action<SSQuizUser> setup)
    {
        LessonScene.CameraRig();
        LessonScene.Steps(
            LessonScene.Step<SSShowContentText>("Intro", s => { s.textFileName = "Lesson01"; s.textID = "Intro"; }),
            LessonScene.Step<SSQuizUser>("Quiz", q => { q.quizFileName = "SolarQuiz"; q.randomOrder = false; setup(q); }),
            LessonScene.Step<SSShowContentText>("End", s => { s.textFileName = "Lesson01"; s.textID = "Controls"; }));
        SceneSetupManager.SelectStepByID("Quiz");
        Engine.Step();
    }

    static string Shown(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    static bool Shows(string name)
    {
        return GameObject.Find(name) != null;
    }

    static void Answer(int alternative)
    {
        LessonScene.Click(GameObject.Find("Alternative" + alternative));
    }

    [Fact]
    public void AnswersAreCountedAndAWrongOneOffersItsReview()
    {
        Quiz(q => q.questionCount = 2);
        Assert.Equal("1/2", Shown("QuestionNumber"));
        Assert.Equal("Which star is at the centre of the Solar System?", Shown("QuestionText"));
        Assert.Equal(new[] { "The Sun", "Sirius", "Polaris" }, new[] { 1, 2, 3 }.Select(i => GameObject.Find("Alternative" + i).GetComponentInChildren<Text>().text));
        Assert.False(Shows("Alternative4"));
        Answer(2);
        Assert.Equal("2/2", Shown("QuestionNumber"));
        Assert.Equal("How far is the Earth from the Sun?", Shown("QuestionText"));
        Assert.True(Shows("Alternative4"));
        Answer(1);
        Assert.False(Shows("QuestionPanel"));
        Assert.Equal("1/2", Shown("ScoreText"));
        Assert.True(Shows("NotAllRight"));
        Assert.False(Shows("AllRight"));

        // The review goes to the first recap step of the wrongly answered question.
        LessonScene.Click(GameObject.Find("ReviewBtn"));
        Assert.Equal("Intro", SceneSetupManager.GetSelectedStepID());
        Assert.False(Shows("QuizUserPanel"));
        Assert.Equal("Introdução\n", LessonScene.PanelTexts()[0]);
    }

    [Fact]
    public void AllRightOffersNoReviewAndContinuesToTheNextStep()
    {
        Quiz(q => q.questionCount = 2);
        // A wrong answer before a restart is forgotten.
        Answer(2);
        LessonScene.Click(GameObject.Find("RestartBtn"));
        Answer(1);
        Answer(1);
        Assert.Equal("2/2", Shown("ScoreText"));
        Assert.True(Shows("AllRight"));
        Assert.False(Shows("ReviewBtn"));
        LessonScene.Click(GameObject.Find("PopupContinueBtn"));
        Assert.Equal("End", SceneSetupManager.GetSelectedStepID());
        Assert.False(Shows("QuizUserPanel"));
    }

    [Fact]
    public void RestartAsksAgainAndContinueGoesToTheChosenStep()
    {
        // One question has the tag: it is asked twice. Its recap step is not in the lesson.
        Quiz(q => { q.questionCount = 2; q.requireTag = "distance"; q.selectNextStepOnContinue = false; q.stepToSelectOnContinue = "Intro"; });
        Answer(2);
        Assert.Equal("2/2", Shown("QuestionNumber"));
        Assert.Equal("How far is the Earth from the Sun?", Shown("QuestionText"));
        LessonScene.Click(GameObject.Find("RestartBtn"));
        Assert.Equal("1/2", Shown("QuestionNumber"));
        Answer(2);
        Answer(3);
        Assert.Equal("0/2", Shown("ScoreText"));
        Assert.False(Shows("ReviewBtn"));
        LessonScene.Click(GameObject.Find("PopupContinueBtn"));
        Assert.Equal("Intro", SceneSetupManager.GetSelectedStepID());
    }

    [Fact]
    public void WithoutAStepToContinueToTheQuestionHasNoContinue()
    {
        Quiz(q => { q.selectNextStepOnContinue = false; q.questionCount = 3; });
        Assert.False(Shows("ContinueBtn"));
        Assert.True(Shows("RestartBtn"));
        Answer(1);
        Answer(1);
        Assert.Equal("How many planets orbit the Sun?", Shown("QuestionText"));
        Answer(2);
        Assert.Equal("3/3", Shown("ScoreText"));
    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The quiz panel (prefab Style-default/QuizUserPanel). Children are found by name on first use:
/// QuestionPanel with QuestionNumber and QuestionText (Text), the alternative Buttons Alternative1,
/// Alternative2, ... (each with a Text child, taken in hierarchy order), RestartBtn and ContinueBtn;
/// ResultPopup with ScoreText (Text), ReviewBtn, PopupContinueBtn and the optional objects AllRight
/// and NotAllRight.
/// </summary>
public class UserQuizGOHandler : MonoBehaviour
{
    GameObject questionPanel;
    GameObject resultPopup;
    GameObject allRightGO;
    GameObject notAllRightGO;
    Text questionNumberText;
    Text questionText;
    Text scoreText;
    List<Button> alternativeBtns;
    Button restartBtn;
    Button continueBtn;
    Button reviewBtn;
    Button popupContinueBtn;

    Question currentQuestion;
    UnityAction<Question.Alternative> answeredAction;
    UnityAction restartAction;
    UnityAction continueAction;
    UnityAction reviewAction;

    void FindChildren()
    {
        if (alternativeBtns != null)
        {
            return;
        }

        alternativeBtns = new List<Button>();
        foreach (Transform t in GetComponentsInChildren<Transform>(true))
        {
            if (t.name == "QuestionPanel") questionPanel = t.gameObject;
            else if (t.name == "ResultPopup") resultPopup = t.gameObject;
            else if (t.name == "AllRight") allRightGO = t.gameObject;
            else if (t.name == "NotAllRight") notAllRightGO = t.gameObject;
            else if (t.name == "QuestionNumber") questionNumberText = t.GetComponent<Text>();
            else if (t.name == "QuestionText") questionText = t.GetComponent<Text>();
            else if (t.name == "ScoreText") scoreText = t.GetComponent<Text>();
            else if (t.name == "RestartBtn") restartBtn = t.GetComponent<Button>();
            else if (t.name == "ContinueBtn") continueBtn = t.GetComponent<Button>();
            else if (t.name == "ReviewBtn") reviewBtn = t.GetComponent<Button>();
            else if (t.name == "PopupContinueBtn") popupContinueBtn = t.GetComponent<Button>();
            else if (t.name.StartsWith("Alternative") && t.GetComponent<Button>() != null) alternativeBtns.Add(t.GetComponent<Button>());
        }

        // Listeners are added once and call whatever action is current, so none is removed while
        // a click is being handled.
        for (int i = 0; i < alternativeBtns.Count; i++)
        {
            int index = i;
            alternativeBtns[i].onClick.AddListener(() => AlternativeChosen(index));
        }
        restartBtn.onClick.AddListener(() => Call(restartAction));
        continueBtn.onClick.AddListener(() => Call(continueAction));
        reviewBtn.onClick.AddListener(() => Call(reviewAction));
        popupContinueBtn.onClick.AddListener(() => Call(continueAction));
    }

    /// <summary>
    /// Shows question number of total with its alternatives; the continue button is hidden when
    /// onContinue is null. onAnswered gets the alternative clicked, once per question.
    /// </summary>
    public void SetupQuestion(Question question, Exam exam, UnityAction<Question.Alternative> onAnswered, UnityAction onRestart, UnityAction onContinue, int number, int total)
    {
        FindChildren();
        currentQuestion = question;
        answeredAction = onAnswered;
        restartAction = onRestart;
        continueAction = onContinue;

        resultPopup.SetActive(false);
        questionPanel.SetActive(true);
        questionNumberText.text = number + "/" + total;
        questionText.text = question.text;

        if (question.alternatives.Count > alternativeBtns.Count)
        {
            Debug.LogWarning("QuizUserPanel has " + alternativeBtns.Count + " alternative buttons for " + question.alternatives.Count + " alternatives");
        }
        for (int i = 0; i < alternativeBtns.Count; i++)
        {
            bool used = i < question.alternatives.Count;
            alternativeBtns[i].gameObject.SetActive(used);
            if (used)
            {
                alternativeBtns[i].GetComponentInChildren<Text>(true).text = question.alternatives[i].text;
            }
        }
        continueBtn.gameObject.SetActive(onContinue != null);
    }

    /// <summary>
    /// Replaces the question with the result: right of answered, and the review and continue
    /// buttons, each hidden when its action is null.
    /// </summary>
    public void ShowPopup(bool allRight, UnityAction onReview, UnityAction onContinue, int right, int answered)
    {
        FindChildren();
        currentQuestion = null;
        reviewAction = onReview;
        continueAction = onContinue;

        questionPanel.SetActive(false);
        resultPopup.SetActive(true);
        scoreText.text = right + "/" + answered;
        if (allRightGO != null)
        {
            allRightGO.SetActive(allRight);
        }
        if (notAllRightGO != null)
        {
            notAllRightGO.SetActive(!allRight);
        }
        reviewBtn.gameObject.SetActive(onReview != null);
        popupContinueBtn.gameObject.SetActive(onContinue != null);
    }

    void AlternativeChosen(int index)
    {
        if (currentQuestion == null || index >= currentQuestion.alternatives.Count)
        {
            return;
        }

        Question.Alternative chosen = currentQuestion.alternatives[index];
        // Cleared first: the callback may already set up the next question.
        currentQuestion = null;
        answeredAction(chosen);
    }

    static void Call(UnityAction action)
    {
        if (action != null)
        {
            action();
        }
    }
}

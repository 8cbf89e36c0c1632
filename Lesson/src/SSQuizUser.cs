/*
 * Runs a quiz inside the content panel. Enter loads the question bank once, builds a new exam,
 * places a quiz panel over the content area and shows the first question. Each answer updates the
 * counts and either shows the next question or, after questionCount answers, a summary popup. A
 * wrong answer records that question's recap step as the review target the summary can offer.
 * Restart refreshes, which destroys the panel and builds everything again; continue goes to the
 * next step or to stepToSelectOnContinue.
 */
using UnityEngine;

public class SSQuizUser : StepSetupObj {

	public string quizFileName = string.Empty;
    public int questionCount = 1;
    public bool randomOrder = true;
    public bool randomAlternativeOrder = false;
    public string requireTag = string.Empty;
    string lastQuestionHintID = string.Empty;
    string currentQuestionHint = string.Empty;

    [Tooltip("If set the next step will be selected upon continue btn.")]
    public bool selectNextStepOnContinue = true;
    [Tooltip("If this is set this step will be selected upon continue btn.")]
    public string stepToSelectOnContinue = string.Empty;
    
    GameObject myPopUp;
    UserQuizGOHandler myQuizHandler;

    ExamBank myBank;
    Exam myExam;
    int questionsAnswered;
    int questionsRight;

    public override void EnterStep()
    {        
        // The bank is kept across enters; only the exam and the counters are rebuilt each time.
        if (myBank == null)
        {
            myBank = new ExamBank();
            myBank.Load("Exams/" + quizFileName);
        }
        myExam = new Exam(myBank, questionCount, randomOrder, randomAlternativeOrder, requireTag);
        questionsAnswered = 0;
        questionsRight = 0;
        lastQuestionHintID = string.Empty;

        //Setup quiz on pop up
        myPopUp = GameObject.Instantiate (StyleManager.GetResource<GameObject> ("QuizUserPanel"));
        myPopUp.name = "QuizUserPanel";

        ContentMenu.SetContentText(string.Empty);

        var parentRT = (RectTransform)ContentMenu.GetContentHolder().parent;
        var goRT = myPopUp.GetComponent<RectTransform>();
        goRT.SetParent(parentRT, false);

        // Anchors spanning 0 to 1 with zero offsets stretch the panel over its parent, and moving
        // it to the last sibling draws it above the other children.
        goRT.anchorMin = Vector2.zero;
        goRT.anchorMax = Vector2.one;
        goRT.offsetMin = Vector2.zero;
        goRT.offsetMax = Vector2.zero;
        goRT.SetAsLastSibling();

        myQuizHandler = myPopUp.GetComponent<UserQuizGOHandler> ();

        SetupQuestion (0);
    }

    public override void ExitStep()
    {
        if (myPopUp != null)
        {
            GameObject.Destroy(myPopUp);
        }
        myExam = null;
    }

    public override void RefreshStep()
    {
        ExitStep();
        EnterStep();
    }

    public override void InterruptStep()
    {
    }

    void SetupQuestion(int index)
    {
        //Make sure not more than 4 alternatives
        while(myExam.questions[index].alternatives.Count > 4)
        {
            var randIndex = Random.Range(0, myExam.questions[index].alternatives.Count);
            if (!myExam.questions[index].alternatives[randIndex].correct)
            {
                myExam.questions[index].alternatives.RemoveAt(randIndex);
            }
        }

        // The handler receives a continue callback only when continuing has a target.
        if (selectNextStepOnContinue || stepToSelectOnContinue != string.Empty)
        {
            myQuizHandler.SetupQuestion(myExam.questions[index], myExam,
                            UserAnwered,
                            AskedToRestart, AskedToContinue,
                            index + 1, questionCount);
        }
        else
        {
            myQuizHandler.SetupQuestion(myExam.questions[index], myExam,
                UserAnwered, AskedToRestart, null, index + 1, questionCount);
        }

        // Only the first recap ID is used, and only if the scene has that step; otherwise
        // currentQuestionHint keeps its earlier value.
        if (SceneSetupManager.HasStepWithID(myExam.questions[index].recap[0]))
        {
            currentQuestionHint = myExam.questions[index].recap[0];
        }

    }


    void UserAnwered(Question.Alternative alt)
    {
        questionsAnswered++;

        if (alt.correct)
        {
            questionsRight++;
        }
        else
        {
            // Only the latest wrong answer's hint is kept, so review leads to the most recent
            // missed question's recap step.
            if (currentQuestionHint != string.Empty)
                lastQuestionHintID = currentQuestionHint;
        }


        // The answer count doubles as the next question's index; with questionCount 3, the third
        // answer makes the count 3 and opens the summary, which reports a full pass only if all 3
        // were right.
        if (questionsAnswered == questionCount)
        {
            //Summary or just direct to next
            if (lastQuestionHintID == null || lastQuestionHintID == string.Empty)
            {
                lastQuestionHintID = string.Empty;
            }

            if (lastQuestionHintID != string.Empty)
            {
                // The review callback is offered only when a hint was recorded.
                myQuizHandler.ShowPopup(questionsAnswered == questionsRight
                    , AskedToReviewContent
                    , AskedToContinue
                    , questionsRight, questionsAnswered);
            }
            else
            {
                myQuizHandler.ShowPopup(questionsAnswered == questionsRight
                    , null
                    , AskedToContinue
                    , questionsRight, questionsAnswered);
            }
        }
        else
        {
            //Display next question
            SetupQuestion(questionsAnswered);
        }
    }

    void AskedToRestart()
    {
        RefreshStep();
    }

    void AskedToContinue()
    {
        Destroy(myPopUp);

        if (selectNextStepOnContinue)
        {
            SceneSetupManager.GoToNextStep();
        }
        else
        {
            SceneSetupManager.SelectStepByID(stepToSelectOnContinue);
        }
    }

    void AskedToReviewContent()
    {
        // Selects the recap step of the most recent wrong answer.
        SceneSetupManager.SelectStepByID(lastQuestionHintID);
    }
}

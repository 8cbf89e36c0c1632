using System.Collections.Generic;

/// <summary>
/// One quiz question as read by ExamBank.
/// </summary>
public class Question
{
    public class Alternative
    {
        public string text = string.Empty;
        public bool correct;
    }

    public string text = string.Empty;
    public List<Alternative> alternatives = new List<Alternative>();
    /// <summary>
    /// Step ids that explain the subject; the first one is offered for review after a wrong answer.
    /// ExamBank never leaves it empty (an empty id stands for "none").
    /// </summary>
    public List<string> recap = new List<string>();
    public List<string> tags = new List<string>();

    /// <summary>
    /// A copy with its own alternatives list, so an exam can reorder or trim it without changing
    /// the bank.
    /// </summary>
    public Question Copy()
    {
        Question copy = (Question)MemberwiseClone();
        copy.alternatives = new List<Alternative>(alternatives);
        return copy;
    }
}

// Quiz file: Resources/Exams/<name>.xml (any TextAsset extension), plain XML:
// <exam>
//   <question tags="planets,sun" recap="StepID1,StepID2">   (both optional, comma separated)
//     <text>Which planet is closest to the Sun?</text>
//     <alternative correct="true">Mercury</alternative>
//     <alternative>Venus</alternative>
//   </question>
// </exam>
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// All the questions of one quiz file, in file order.
/// </summary>
public class ExamBank
{
    public List<Question> questions = new List<Question>();

    public void Load(string path)
    {
        // Clearing first makes a second Load replace the bank rather than add to it, and a missing
        // file leaves the bank empty.
        questions.Clear();
        // The path is relative to a Resources folder and given without its file extension, as
        // Resources.Load expects.
        TextAsset file = ZalreviaResources.Load<TextAsset>(path);
        if (file == null)
        {
            Debug.LogError("Quiz file not found: " + path);
            return;
        }

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(file.text);
        // GetElementsByTagName finds question elements at any depth, in document order, so the
        // bank keeps file order.
        foreach (XmlNode questionNode in doc.GetElementsByTagName("question"))
        {
            Question question = new Question();
            question.tags = SplitList(questionNode.Attributes["tags"]);
            question.recap = SplitList(questionNode.Attributes["recap"]);
            // The placeholder means the first recap entry can be read without checking the count:
            // a question with no recap attribute gets a recap list holding one empty id.
            if (question.recap.Count == 0)
            {
                question.recap.Add(string.Empty);
            }

            // Only direct children named text or alternative are read; any other child is ignored,
            // and a second text element replaces the first.
            foreach (XmlNode child in questionNode.ChildNodes)
            {
                if (child.Name == "text")
                {
                    question.text = child.InnerText.Trim();
                }
                else if (child.Name == "alternative")
                {
                    Question.Alternative alternative = new Question.Alternative();
                    alternative.text = child.InnerText.Trim();
                    // Only the value "true" counts, in any case and with spaces around it, so
                    // "True " is correct while "yes" or "1" is not.
                    alternative.correct = child.Attributes["correct"] != null && child.Attributes["correct"].Value.Trim().ToLowerInvariant() == "true";
                    question.alternatives.Add(alternative);
                }
            }
            questions.Add(question);
        }
    }

    /// <summary>
    /// Items are trimmed and blanks dropped, so " a, ,b " gives ["a", "b"] and a missing attribute
    /// gives an empty list.
    /// </summary>
    static List<string> SplitList(XmlAttribute attribute)
    {
        List<string> items = new List<string>();
        if (attribute != null)
        {
            foreach (string item in attribute.Value.Split(','))
            {
                if (item.Trim().Length > 0)
                {
                    items.Add(item.Trim());
                }
            }
        }
        return items;
    }
}

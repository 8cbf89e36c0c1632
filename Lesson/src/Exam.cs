using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One run of a quiz: questionCount questions taken from a bank. Each is a copy, so the caller may
/// trim its alternatives without touching the bank.
/// </summary>
public class Exam
{
    public List<Question> questions = new List<Question>();

    /// <summary>
    /// An empty requireTag takes every question. Questions keep file order unless randomOrder; a
    /// pool smaller than questionCount is gone through again from its start.
    /// </summary>
    public Exam(ExamBank bank, int questionCount, bool randomOrder, bool randomAlternativeOrder, string requireTag)
    {
        List<Question> pool = new List<Question>();
        foreach (Question question in bank.questions)
        {
            if (string.IsNullOrEmpty(requireTag) || question.tags.Contains(requireTag))
            {
                pool.Add(question);
            }
        }

        if (pool.Count == 0)
        {
            Debug.LogError("Quiz has no question with tag '" + requireTag + "'");
            return;
        }

        if (randomOrder)
        {
            Shuffle(pool);
        }

        for (int i = 0; i < questionCount; i++)
        {
            Question question = pool[i % pool.Count].Copy();
            if (randomAlternativeOrder)
            {
                Shuffle(question.alternatives);
            }
            questions.Add(question);
        }
    }

    static void Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T swap = list[i];
            list[i] = list[j];
            list[j] = swap;
        }
    }
}

/*
 * A rule pairs a list of criteria with a response set, and its score is the number of criteria.
 * Matching walks the criteria and the facts side by side in key order. It finds facts only if
 * criteria are kept sorted, through AddCriterion or Sort, and knowledge bases return facts in
 * ascending key order. Keys containing "random" skip the fact lookup and use the criterion's
 * random check. A rule fails at the first criterion that has no fact with its key, or whose fact
 * it rejects.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Rule
{
    public string name = "default";
    public ResponseSet responseSet = new ResponseSet();
    public List<Criterion> criteria = new List<Criterion>();

    public void AddCriterion(Criterion criterion)
    {
        criteria.Add(criterion);
        // The whole list is sorted again after each add, keeping the order that IsValid's walk
        // depends on.
        criteria.Sort((Criterion x, Criterion y) => x.key.CompareTo(y.key));
    }

    public void Sort()
    {
        criteria.Sort((Criterion x, Criterion y) => x.key.CompareTo(y.key));
        // Sorting and matching both use string.CompareTo, so their orders agree.
        responseSet.factsToWrite.Sort((Fact x, Fact y) => x.key.CompareTo(y.key));
    }

    /// <summary>
    /// More criteria means a more specific rule and a higher score.
    /// </summary>
    public int GetScore()
    {
        return criteria.Count;
    }

    public bool ShouldCheck()
    {
        // True when the cap is zero or negative, or while responseCount is under
        // maxResponseCount.
        return responseSet.maxResponseCount <= 0 ||
            (responseSet.maxResponseCount > 0 && responseSet.responseCount < responseSet.maxResponseCount);
    }

    public bool IsValid(KnowledgeBase[] knowledgeBases)
    {
        // There is one cursor per knowledge base, and the cursors only move forward across
        // criteria, so each fact is read at most once per call.
        int[] knowledgeBaseIndices = new int[knowledgeBases.Length];
        foreach (Criterion criterion in criteria)
        {
            // The test is a case-insensitive substring match, so any key that contains the word
            // counts.
            if (criterion.key.ToLower().Contains("random"))
            {
                if (!criterion.IsRandomValid()) return false;
                continue;
            }
            bool foundMatch = false;
            
            // Every base is scanned. A matching fact in at least one base is needed, and a
            // rejecting fact in any base fails the rule.
            for (int i = 0; i < knowledgeBases.Length; i++)
            {
                bool first = true;
                // The loop keeps going over equal keys, so duplicate facts with one key are all
                // checked.
                while (first && knowledgeBaseIndices[i] < knowledgeBases[i].FactCount())
                {
                    Fact fact = knowledgeBases[i].GetFact(knowledgeBaseIndices[i]);
                    int value = fact.key.CompareTo(criterion.key);

                    // A key below the criterion's can't match any later criterion either, since
                    // those come later in order.
                    if (value < 0)
                    {
                        knowledgeBaseIndices[i]++;
                        continue;
                    }
                    else if (value == 0)
                    {
                        if (!criterion.IsValid(fact))
                        {
                            return false;
                        }
                        foundMatch = true;
                        knowledgeBaseIndices[i]++;
                    }
                    else
                    {
                        // A key past the criterion's ends this base's scan and leaves the cursor
                        // on that fact for the next criterion. Example: criteria [a, c] against
                        // facts [a, b, d] match a, skip b, stop at d, and fail on c.
                        first = false;
                    }

                }
            }
            if (!foundMatch) return false;
        }
        return true;
    }

    public bool IsValid(KnowledgeBase knowledgeBase)
    {
        // Same walk as the array version, with a single cursor.
        int knowledgeBaseIndex = 0;

        foreach (Criterion criterion in criteria)
        {
            if (criterion.key.ToLower().Contains("random"))
            {
                if (!criterion.IsRandomValid()) return false;
                continue;
            }
            bool foundMatch = false;

            bool first = true;
            while (first && knowledgeBaseIndex < knowledgeBase.FactCount())
            {
                Fact fact = knowledgeBase.GetFact(knowledgeBaseIndex);
                int value = fact.key.CompareTo(criterion.key);

                if (value < 0)
                {
                    knowledgeBaseIndex++;
                    continue;
                }
                else if (value == 0)
                {
                    if (!criterion.IsValid(fact))
                    {
                        return false;
                    }
                    foundMatch = true;
                    knowledgeBaseIndex++;
                }
                else
                {
                    first = false;
                }

            }
            if (!foundMatch) return false;
        }
        return true;
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rules are kept ordered by score, highest first, which GetBestMatch relies on to stop early.
/// </summary>
public class RuleSet : ScriptableObject
{
    public List<Rule> rules;

    public void AddRule(Rule rule)
    {
        rules.Add(rule);
        Sort();
    }

    public void RemoveRule(Rule rule)
    {
        // Removing a rule keeps the order, so no re-sort is needed.
        rules.Remove(rule);
    }

    public void Sort()
    {
        rules.Sort((Rule x, Rule y) =>
        {
            int value = y.GetScore().CompareTo(x.GetScore());
            if (value != 0) return value;
            // Ties are ordered by hash code, so the order among equal-score rules depends on
            // object identity, not on name.
            return x.GetHashCode().CompareTo(y.GetHashCode());
        }
        );
        foreach (Rule rule in rules)
        {
            rule.Sort();
        }
    }

    public Rule GetBestMatch(KnowledgeBase knowledgeBase)
    {
        // Track the highest matching score so far
        int bestScore = 0;
        
        // Track the rules that match the best score so far. There might be more than one.
        List<Rule> bestRules = new List<Rule>();

        // Iterate through each the rules. They are sorted by score, highest to lowest.
        foreach (Rule rule in rules)
        {
            // A rule with a higher score than an earlier match never appears here, because of the
            // sort, so bestRules only ever holds rules of one score.
            if (rule.ShouldCheck() && rule.GetScore() >= bestScore)
            {
                if (rule.IsValid(knowledgeBase))
                {
                    bestScore = rule.GetScore();
                    bestRules.Add(rule);
                }
                else continue;
            }
            // The highest matching score is found and all better-scoring rules
            // have been checked, so the iterations can end.
            else if (rule.GetScore() < bestScore)
            {
                // Reached only for rules whose score is below a match already found.
                break;
            }
        }

        if (bestRules.Count == 1)
        {
            return bestRules[0];
        }
        else if (bestRules.Count > 1)
        {
            // Currently doesn't account for response weighting
            return bestRules[Random.Range(0, bestRules.Count)];
        }

        // Should never be null. A default response needs to be established.
        return null;
    }

    /// <summary>
    /// Same selection as the single-base form, matching facts across all given bases.
    /// </summary>
    public Rule GetBestMatch(KnowledgeBase[] knowledgeBases)
    {
        int bestScore = 0;
        List<Rule> bestRules = new List<Rule>();

        foreach (Rule rule in rules)
        {
            if (rule.ShouldCheck() && rule.GetScore() >= bestScore)
            {
                if (rule.IsValid(knowledgeBases))
                {
                    bestScore = rule.GetScore();
                    bestRules.Add(rule);
                }
                else continue;
            }
            else if (rule.GetScore() < bestScore)
            {
                break;
            }
        }

        if (bestRules.Count == 1)
        {
            return bestRules[0];
        }
        else if (bestRules.Count > 1)
        {
            return bestRules[Random.Range(0, bestRules.Count)];
        }

        // Should never be null. A default response needs to be established.
        return null;
    }
}

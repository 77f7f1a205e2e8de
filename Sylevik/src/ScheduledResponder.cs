/*
 * Queries its knowledge bases again and again at a fixed interval, through the overloads inherited
 * from Responder. A random first delay between 0 and interval spreads out responders that start
 * together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScheduledResponder : Responder
{
    public KnowledgeBase[] knowledgeBases;
    public float interval = 1;

    void Start()
    {
        StartCoroutine("QueryCoroutine");
    }

    IEnumerator QueryCoroutine()
    {
        yield return new WaitForSeconds(Random.value * interval);
        while (true)
        {
            // One base uses the single-base query and several use the array query; an empty array
            // skips the query but keeps looping.
            if (knowledgeBases.Length == 1)
            {
                Query(knowledgeBases[0]);
            }
            else if (knowledgeBases.Length > 1)
            {
                Query(knowledgeBases);
            }

            yield return new WaitForSeconds(interval);
        }
    }
}

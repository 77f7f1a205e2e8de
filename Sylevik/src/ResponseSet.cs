using System.Collections.Generic;
using UnityEngine;
using Sylevik.Core.Extensions;

/// <summary>
/// A ResponseSet is a list of Responses, and is intended for use with a Responder
/// </summary>
[System.Serializable]
public class ResponseSet
{
    /// <summary>
    /// Responses used in order, one per utterance
    /// </summary>
    public List<Response> orderedResponses = new List<Response>();
    public List<Response> alternateResponses = new List<Response>();

    public int maxResponseCount = -1;

    public bool replaceKeywordsInResponse = true;

    /// <summary>
    /// Actions that should be performed on the Knowledgebases that use this set
    /// </summary>
    public List<Fact> factsToWrite = new List<Fact>();

    /// <summary>
    /// How many times this ResponseSet has responded
    /// </summary>
    public int responseCount = 0;

    /// <summary>
	/// Add a fact to the list of facts to write when the responses satisfy a rule
	/// </summary>
	public void AddFactToWrite(Fact fact){
        factsToWrite.Add(fact);
        factsToWrite.Sort(delegate(Fact x, Fact y) {
            return x.key.CompareTo(y.key);
        });
    }

	// Returns the next response to use in this Set
	public Response GetCurrentResponse()
	{
        if(responseCount < orderedResponses.Count && orderedResponses.Count > 0) {
            return orderedResponses[responseCount];
        } else if(alternateResponses.Count > 0) {
            alternateResponses.Sort(delegate(Response x, Response y) {
                return x.responseCount.CompareTo(y.responseCount);
            });
            return alternateResponses[Random.Range(0, Mathf.FloorToInt(alternateResponses.Count / 2))];
        } else if(orderedResponses.Count > 0){
            return orderedResponses[orderedResponses.Count - 1];
        }
		
		return null;
	}
	
	// Selects the next Response, recording info about the response, and executing any appropriate changes
	// on the knowledge base.
	public Response Respond(KnowledgeBase knowledgeBase){
		
		Response response = GetCurrentResponse();
		if (response == null){
			return null;
		}
        response.responseCount++;
		responseCount++;
	    
	    
		List<Fact> deepFactsToWrite = factsToWrite.DeepClone();
	
	    // Update Fact Values
	    foreach( Fact f in deepFactsToWrite){
		    f.SetFact(knowledgeBase.ReplaceStringWithFacts(f.strVal));
		}
	
		int currentFactIndex = 0;
		
		foreach(Fact f in deepFactsToWrite){
		    bool found = true;
			while(found && currentFactIndex < knowledgeBase.FactCount()){
			
		        int compareVal = knowledgeBase.facts[currentFactIndex].key.CompareTo(f.key);
		        
		        if(compareVal < 0) {
			        currentFactIndex++;
			    }
			    else if (compareVal == 0) {
			        knowledgeBase.facts[currentFactIndex].SetFact(f.strVal, f.writeType, true);
			        currentFactIndex++;
			        found = true;
			    }
			    else {
			        found = false;
			    }
		        
	        }
		}
        
        // Response updates
		response.replacedText = knowledgeBase.ReplaceStringWithFacts(response.text);
		return response;
	}
	
	// Version of responding used when there are multiple Knowledge Bases. Fact keywords
	// are replaced using each of them in turn
	public Response Respond(KnowledgeBase[] knowledgeBases){
		
		Response response = GetCurrentResponse();
		if (response == null){
			return null;
		}
        response.responseCount++;
		responseCount++;
	    
	    
		List<Fact> deepFactsToWrite = factsToWrite.DeepClone();
	
	    // Update Fact Values
	    foreach( Fact f in deepFactsToWrite){
		    string newVal = f.strVal;
		    foreach(KnowledgeBase kb in knowledgeBases){
		        newVal = kb.ReplaceStringWithFacts(newVal);
		    }
		    f.SetFact(newVal);
		}
	
		int[] factIndices = new int[knowledgeBases.Length];
		
		foreach(Fact f in deepFactsToWrite){
		    for(int b = 0; b < knowledgeBases.Length; b++){
		        KnowledgeBase k = knowledgeBases[b];
		        bool found = true;
			    while(found && factIndices[b] < k.FactCount()){
			   
		            int compareVal = k.facts[factIndices[b]].key.CompareTo(f.key);
		            if(compareVal < 0) {
			            factIndices[b]++;
			        }
			        else if (compareVal == 0) {
			            k.facts[factIndices[b]].SetFact(f.strVal, f.writeType, true);
			            factIndices[b]++;
			            found = true;
			        }
			        else {
			            found = false;
			        }
	            }
		        
	        }
		}
        
        // Response updates
		response.replacedText = response.text;
		foreach(KnowledgeBase kb in knowledgeBases){
			 response.replacedText = kb.ReplaceStringWithFacts(response.replacedText);
	    }
		return response;
	}
}

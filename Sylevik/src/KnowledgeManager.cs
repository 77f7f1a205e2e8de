using UnityEngine;

/// <summary>
/// Manages communications between KnowledgeBase objects (known as Knowledgables). 
/// Can track and update multiple Knowledge Bases, so only one Knowledge Manager 
/// should exist at once. In Awake() it loads the default fact values of its
/// Knowledge Bases and applies them to its targets.
/// The standard Knowledgable is Knowledgeable.cs, which can handle knowing when a 
/// Fact changes. In Knowledgeable.cs, the property you use to store the relevant value 
/// must have the same name as the Fact.
/// </summary>

public class KnowledgeManager : Knowledgeable {
	public static KnowledgeManager instance;

    void Awake () {
        if(instance == null ) {
            instance = this;

            // Initialize values to show defaults
            foreach(KnowledgeBase kb in knowledgeBases) {
                kb.LoadDefault();
                foreach(Fact fact in kb.facts) {
                    OnSetFact(fact);
                }
            }
        } else {
            Debug.LogWarning("Only one Knowledge Manager allowed. Destroying.");
            DestroyImmediate(gameObject);	
        }
	}

	public static void Create(){
		var go = new GameObject("Knowledge Manager");
		go.AddComponent<KnowledgeManager>();
	}
}

using UnityEngine;

/// <summary>
/// A Responder is a MonoBehaviour that queries KnowledgeBases and interprets the Response
/// it gets back, typically reporting on this with events. Onresponse can be used to control
/// when a response happens, and when the Responder is finished responding, it broadcases an
/// onResponseFinished event. Derive from this class for different types of responses. 
/// Responders should live on game objects that can then be updated to the game state by Knowledgeable.cs
/// or a knowledgeable subclass.
/// </summary>

public class Responder : MonoBehaviour {
	
	// An object for handling how to respond
	public RuleSet ruleSet;

	public delegate void OnRespond(Responder responder, Response response);
	
	// called when a queried Knowledge Base returns a response
	public static event OnRespond onRespond = delegate { };
	
	public delegate void OnResponseFinished(Responder responder);
	
	// called after a virtual function delay, currently based off of the length of the response clip
	public static event OnResponseFinished onResponseFinished = delegate { }; 
	
	public AudioSource audio {
		get {
			if(_audio == null) {
				_audio = GetComponent<AudioSource>();
			}
			return _audio;
		}
		set {
			_audio = value;
		}
	}
	
	AudioSource _audio;
	
	void Run() {
		Query(KnowledgeManager.instance.knowledgeBases.ToArray());
	}
	
	protected void Query(KnowledgeBase knowledgeBase) {
		Response response = knowledgeBase.Query(ruleSet);
		if ( response != null){
			Respond(response);
		}
	}
	
	protected void Query(KnowledgeBase[] knowledgeBases) {
	    foreach( KnowledgeBase kb in knowledgeBases ) {
	        kb.Sort();
	    }
		ruleSet.Sort();
		Response r = null;
		
		Rule match = ruleSet.GetBestMatch(knowledgeBases);
		if(match != null) {
		    r = match.responseSet.Respond(knowledgeBases);
		}
		
		if ( r != null){
			Respond(r);
		}
	}
	
	public virtual void Respond(Response response){
        
		float delay = 0;
		
        if ( response.audio != null) {
			if ( audio == null ) { gameObject.AddComponent<AudioSource>(); }
            audio.clip = response.audio;
            audio.Play();
			delay = Mathf.Max( delay, audio.clip.length );
        }
		
        if ( response.function != null && response.function != string.Empty ){
			SendMessage( response.function );
        }
		
        onRespond( this, response );
		
		Invoke( "FinishResponding", delay );
	}
	
	public void FinishResponding(){
		onResponseFinished(this);
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sylevik.Sequences {
/// <summary>
/// Singleton MonoBehaviour that drives every context once per frame from Unity's Update.
/// </summary>
public class Sequencer : MonoBehaviour {
	
	// sequence context handling
	Dictionary<string, SequencerContext> contextMap = new Dictionary<string, SequencerContext>();
	
	readonly List<SequencerContext> activeContexts = new List<SequencerContext>();
	/// <summary>
	/// Contexts created during a frame wait here until the next Update, so activeContexts is never
	/// changed while it is being iterated.
	/// </summary>
	Queue<SequencerContext> newContexts = new Queue<SequencerContext>();
	
	//  #### PUBLIC MEMBERS ##### //
	
	/// <summary>
	///  The global singleton for the Sequencer.  There shouldn't ever be more than one in a given scene.  You can check whether it exists using the static Exists method.
	/// </summary>
	static Sequencer _Instance;
	
	/// <summary>
	/// Destroys the sequencer in between scene loads.  Assigning it to false will preserve the Sequencer in between scene loads.
	/// </summary>
	public bool destroyOnNewLevelLoad;
	
#region STATIC MEMBER METHODS
	/// <summary>
	/// Tests whether the Sequencer singleton exists.  This is useful to prevent instantiating it from e.g. cross-scene method calls when it's already been destroyed due to a level load.
	/// </summary>
	public static bool Exists() { return _Instance != null; }
	
	/// <summary>
	/// Instantiates a Sequencer if it doesn't already exist.
	/// </summary>
	public static void Create() {
		// Awake runs during AddComponent and sets _Instance, so Exists is true as soon as Create
		// returns.
		if(!Exists())
		{
			var seq = new GameObject("Sequencer");
			seq.AddComponent<Sequencer>();
		}
	}
	
	/// <summary>
	/// Gets the global Sequencer.
	/// </summary>
	public static Sequencer Contexts {
		get { 
			return _Instance; 
		}
	}
#endregion

#region INSTANCE MEMBER METHODS
	
#region STOP BY NAME HELPER METHODS	
	/// <summary>
	/// Stop any sequence by name in a context by name.
	/// </summary>
	public static void StopSequence(string contextName, string sequenceName) 
	{
		if(HasContext(contextName))
			Contexts[contextName].StopSequence(sequenceName);
	}
	
	/// <summary>
	/// Stops all sequences in any context with the provided path.  This can be useful for stopping lots of different types of actions related to a given animation.
	/// </summary>
	public static void StopAllSequencesInContext(string contextPath, bool stopChildContexts = true) 
	{
		if(_Instance == null) return;
		
		if(stopChildContexts) {
			// The trailing dot makes "ui" match "ui.menu" but not "uiOther".
			var prefix = contextPath + ".";
			foreach(var kvp in _Instance.contextMap) {
				if(kvp.Key.StartsWith(prefix)) {
					kvp.Value.StopAllActionSequences();
				}
			}
		}
		
		if (HasContext(contextPath))
			_Instance.contextMap[contextPath].StopAllActionSequences();
	}
#endregion
	
#region CONTEXT MANAGEMENT METHODS
	/// <summary>
	/// Starts a named sequence context.  If an existing context exists, it is ignored, and the existing one retained.
	/// The named context which will be created as a child of any other contexts whose period-delimited sequences are a prefix of the new one.
	/// 
	/// e.g., if a context named "animation.loadscreen.spinner" is created, then it will be added as a child of "animation.loadscreen", upon its creation
	/// and then any sequences in "animation.loadscreen" context.
	/// </summary>
	public SequencerContext BeginContext(string name = null) {
		if(name != null && contextMap.ContainsKey(name)) {
			Debug.LogWarning("Attempting to create ActionContext '"+name+"' but one already exists with that name.  Reusing existing one instead.");
			return contextMap[name];
		}

		var newContext = new SequencerContext(name);
		if (name != null)
			contextMap.Add(newContext.Name, newContext);
		// The context starts updating from the next Sequencer.Update.
		newContexts.Enqueue(newContext);
		return newContext;
	}
	
	/// <summary>
	/// Gets the named context, creating it if it doesn't exist yet.  If passed a null name, returns null.
	/// </summary>
	SequencerContext GetContext(string name) 
	{
		SequencerContext context = null;
		// A null name short-circuits to null; a missing name creates a new context through
		// BeginContext.
		return name == null || contextMap.TryGetValue(name, out context) ? 
			context : 
				BeginContext(name);
	}

	/// <summary>
	/// Gets the named context, creating it if it doesn't exist yet.  If passed a null name, returns null. 
	/// </summary>
	public SequencerContext this[string key] 
	{
		get {
			return key == null ? null : GetContext(key);
		}
	}

#endregion
	
	/// <summary>
	/// If passed an context name, determines whether the Sequencer has a context of that name.
	/// </summary>
	public static bool HasContext(string key) {
		if(_Instance == null || _Instance.contextMap == null || key == null)
			return false;
		
		return _Instance.contextMap.ContainsKey(key);
	}
	
	
#region SEQUENCE CREATION METHODS
	/// <summary>
	/// Creates a new sequence owned by the provided context.  If a sequence by the same name already exists, it stops the existing sequence and replaces it with the new one.
	/// 
	/// Unlike the Sequence constructor, this function will add it to the context automatically at the end of the current update cycle (ie, it must go through a round of Update() before it begins playing).
	/// </summary>
	public static Sequence New(string contextName, string sequenceName = null) {
		// Throws if no Sequencer exists, since _Instance is used without a check.
		if(contextName == null) return null;
		
		if(!HasContext(contextName)) {
			_Instance.BeginContext(contextName);
		}
		
		return Contexts[contextName].Begin(sequenceName);
	}
	
	/// <summary>
	/// Runs a new unnamed sequence in the default context, creating the Sequencer if needed.
	/// </summary>
	public static Sequence RunNew() {
		Create();
		return RunNew(DefaultContextName);
	}
	
	public const string DefaultContextName = "Default";
	
	public static Sequence RunNew(string contextName, string sequenceName = null) {
		if(contextName == null) return null;
		
		if(!HasContext(contextName)) {
			_Instance.BeginContext(contextName);
		}
		
		var seq = Contexts[contextName].Begin(sequenceName);
		// Run queues the sequence, so it begins on the context's next Update.
		seq.Run();
		return seq;
	}
#endregion
	
	//  #### LIFECYCLE METHODS ##### //
	void Awake() 
	{
		if(_Instance == null)
		{
			_Instance = this;
			if (!destroyOnNewLevelLoad)
				DontDestroyOnLoad(gameObject);
		} else {
			// The second instance is left alive, but it is not the singleton, and it still updates
			// its own, empty, context list.
			Debug.LogWarning("Two Sylevik.Actions objects were created. Deleting the new one. (JK. That line is commented out)");
		}
	}
	
	void Update() 
	{
		// Sequences whose handles were finalized are disposed here, on the main thread.
		Sequence finalized;
		while(SequenceHandle.finalizedSequences.TryDequeue(out finalized))
			finalized.Dispose();
		
		// allow the polling to not affect the possibly unstable enumeration of Contexts
		foreach(var item in newContexts) {
			// Contexts added during a context's Update wait for the next frame before they start.
			activeContexts.Add(item);
		}
		newContexts.Clear();
		
		// update contexts, which polls all sequences within them
		foreach(var context in activeContexts) {
			// Contexts are never removed from activeContexts, including after
			// StopAllSequencesInContext.
			context.Update();
		}
	}
#endregion
}
}

using System;
using System.Collections;
using System.Collections.Generic;

namespace Sylevik.Sequences {
/// <summary>
/// Collection of sequences owned by the Sequencer singleton.
/// </summary>
/// <remarks>
/// For improved readability of your code, and easier managability after your project has become larger, it is suggested that you separate sequences into contexts by nature of what they do.
/// for instance: if you want to animate a button, you might consider making a context named GUI.ButtonName, and run the appropriate sequences in that context to perform your animation.
/// </remarks>
public class SequencerContext {
	string _Name;
	
	readonly List<Sequence> activeSequences = new List<Sequence>();
	List<Sequence> newSequences = new List<Sequence>();
	
	Dictionary<string, Sequence> sequenceMap = new Dictionary<string, Sequence>();

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name='name'>
	/// The name of this context.
	/// </param>
	public SequencerContext(string name) {
		_Name = name;
	}
	
	/// <summary>
	/// Gets the name.
	/// </summary>
	public string Name { get { return _Name; } }
	
	/// <summary>
	/// Begin updating all action sequences of this context.
	/// </summary>
	/// <remarks>
	/// This function is public so one could call it on a local context.
	/// </remarks>
	public void Update()
	{
		// allow manipulation of the collection while we're enumerating it
		foreach(var item in newSequences) {
			// New sequences join at the end, and the backward loop below then updates them first
			// within this frame.
			activeSequences.Add(item);
		}
		newSequences.Clear();
		
		// Iterating backward lets RemoveAt run in the loop without skipping any entries.
		for(int x = activeSequences.Count-1; x >= 0; --x) {
			var seq = activeSequences[x];
			// Paused sequences stay in the list but skip this frame.
			if(!seq.isRunning)
					continue;
			
			seq.Update();
			// A forever-repeating sequence never passes this check, so it stays until stopped.
			if(seq.IsComplete) {
				if(seq.name != null)
					sequenceMap.Remove(seq.name);
				activeSequences.RemoveAt(x);
				seq.Dispose(); // got to behave as a DLink Queue (invasive lists) is barred from using it.
			}
		}
	}
	
	/// <summary>
	/// Removes any incomplete ActionSequences from the context's active and new sequence lists.
	/// </summary>
	public void StopAllActionSequences() {
		foreach(var seq in newSequences) {
			if(seq.name != null)
				sequenceMap.Remove(seq.name);
			// Each sequence is disposed before the lists are cleared, so every item returns to the
			// caches.
			seq.Dispose(); // got to behave as a DLink Queue (invasive lists) is barred from using it.
		}
		foreach(var seq in activeSequences) {
			if(seq.name != null)
				sequenceMap.Remove(seq.name);
			seq.Dispose(); // got to behave as a DLink Queue (invasive lists) is barred from using it.
		}
		newSequences.Clear();
		activeSequences.Clear();
		sequenceMap.Clear();
	}
	
	/// <summary>
	/// Gets the sequence.
	/// </summary>
	/// <returns>
	/// The sequence if assigned a valid name, else null.
	/// </returns>
	public Sequence GetSequence(string name) 
	{
		if(name == null) return null;
		Sequence sequence;
		return sequenceMap.TryGetValue(name, out sequence) ? sequence : null;
	}
	
	/// <summary>
	/// Finds and dequeues a given sequenced by name.
	/// </summary>
	/// <remarks>See Sequence.Dequeue()</remarks>
	public void StopSequence(string name) {
		if(sequenceMap.ContainsKey(name)) {
			StopSequence(sequenceMap[name]);
		}
	}
	
	/// <summary>
	/// Removes the sequence from an active or new sequence list.
	/// </summary>
	/// <remarks>
	/// Dequeueing a sequence does not stop the sequence from running on the current frame.
	/// </remarks>
	public void StopSequence(Sequence s) 
	{
		if(s == null) return;
		
		if(s.name != null) // I gotta admit.. the code like this & it makes me sad, cos it's kind of hard to read.  but using ?'s was a bigger headache... might make another constructor method if sequence naming becomes more prevelant
			sequenceMap.Remove(s.name);
		
		activeSequences.Remove(s);
		newSequences.Remove(s);
		// Disposed even if the sequence was in neither list, so a sequence that was built but
		// never run is still recycled.
		s.Dispose();
	}
	
	/// <summary>
	/// Begin a sequence with the provided name within the context.  Can be called repeatedly.  In that case, sequences with matching name are replaced.
	/// </summary>
	public Sequence Begin(String name = null)
	{
		var seq = Sequence.NewSequenceFromCache();
		seq.name = name;
		seq.context = this;
		if ( name != null) {
			// stop any sequence with the existing name
			Sequence existing;
			// Starting a sequence under a name that is already in use stops and recycles the old
			// one before the new one takes its name.
			if(sequenceMap.TryGetValue(name, out existing)) {
				StopSequence(existing);
			}
			sequenceMap[seq.name] = seq;
		}
		// The sequence is not queued until Run is called on it.
		return seq;
	}
	
	/// <summary>
	/// Start a sequence that has been previously created. 
	/// </summary>
	/// <remarks>
	/// This is reserved for sequences created by the SequenceContext.Begin function.  To make a sequence that hasn't been assigned
	/// to a context yet, use the global Sequencer.New function.
	/// </remarks>
	/// <param name='sequence'>
	/// Sequence.
	/// </param>
	public void EnqueueSequence(Sequence sequence) {
		// Picked up into activeSequences at the start of the next context Update.
		newSequences.Add(sequence);
	}
	
	/// <summary>
	/// Looks in the just the create queue for queued sequences, and returns if it found the sequence.
	/// </summary>
	/// <remarks>
	/// This function is a workaround for classes using CoRoutines instigating the sequence.  If a coroutine instigates a sequence, and that
	/// sequence is a subsequence, there may be an exception raised for enqueueing a running sequence.  (because coroutines also run every frame).
	/// In that case it is appropriate to dequeue the sequence before turning it into a subsequence.
	/// 
	/// It's also usable for forcing out of a repeating sequence.
	/// 
	/// It does nothing if the provided sequence is not in the provided context.
	/// 
	/// Use it this way:
	/// var seq = this.seq;
	/// if (prevSeq != null) { // if we've already played this a few times, then make it a subsequence of the old one
	///	  context.DequeueSequence(seq);
	///	  prevSeq.ThenSequence(seq);
	///	}
	///	return seq;
	/// </remarks>
	public bool DequeueSequence(Sequence sequence) 
	{
		// Removes only sequences not yet promoted to active; it returns false for one that is
		// already running.
		return newSequences.Remove(sequence);
	}
	
	/// <summary>
	/// Gets an active sequence by name
	/// </summary>
	/// <remarks>
	/// Only returns sequences that are managed by the context, ie, they were started, or bound to the context by their name.
	/// </remarks>
	/// <param name='key'>
	/// Key.  Name of the sequence.
	/// </param>
	public Sequence this[string key] 
	{
		get {
			// Throws KeyNotFoundException for a missing or stopped name, and does not accept null.
			return sequenceMap[key];
		}
	}
}
}

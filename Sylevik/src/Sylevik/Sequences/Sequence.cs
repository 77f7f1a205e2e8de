using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sylevik.Sequences {

	/// <summary>
	/// ActionSequence class.  Represents a set of actions whose execution is expressed procedurally, while also being non-blocking.
	/// </summary>
	/// <remarks>
	/// Unity encourages the use of CoRoutines as a way to write code procedurally with non-blocking time when dealing with time.
	/// However, that only gets you so far -- CoRoutines are limited to being only 1 deep call stack, and, because they are
	/// inherently time dependent, are not re-playable without first recreating the CoRoutine and remembering how many times you played it.
	/// These 2 issues frequently come up when dealing with tweening, animating, or timed series of actions.  ActionSequence seeks to
	/// solve this problem, while also exposing ways to repeat, recycle and compose sequences without object allocations.
	/// </remarks>
	public class Sequence
	{
		/// <summary>
		/// The event that's called anytime the sequence is completed.  Has the signature: void (Sequence seq);
		/// </summary>
		public delegate void SequenceCompleted (Sequence sequence);
		
		/// <summary>
		/// The signature used when defining subsequences.  Has the signature: void (Sequence seq);
		/// </summary>
		public delegate void SubsequenceAction (Sequence sequence);
		
		/// <summary>
		/// Event which is fired whenever the sequence completes.
		/// </summary>
		public event SequenceCompleted onSequenceCompleted = (Sequence a) => { };
		
		// cache of action sequences, used to reduce allocations
		const int MaxCacheSize = 4000;
		/// <summary>
		/// Shared by every Sequence; Recycle pushes here and NewSequenceFromCache pops, with no
		/// upper bound enforced on the stack's size.
		/// </summary>
		static readonly Stack<Sequence> sequenceCache = new Stack<Sequence>(); 
		
		// sequence data fields
		readonly Queue<SequenceItem> sequence = new Queue<SequenceItem>();
		/// <summary>
		/// Items that finished during the current pass but must run again; they move back into
		/// sequence only once sequence is empty.
		/// </summary>
		readonly Queue<SequenceItem> itemsForRequeue = new Queue<SequenceItem>();
		
		bool hasStarted;
		/// <summary>
		/// Zero means play once, a positive value is the number of extra passes left, and -1 means
		/// repeat forever.
		/// </summary>
		int repeatCount;
		/// <summary>
		/// Captured on the first Update so a parent can reset this subsequence's repeatCount each
		/// time the parent replays it.
		/// </summary>
		int originalRepeatCount; // used to restore subsequences at their proper repeatcount
		/// <summary>
		/// Guards Run so the sequence is handed to its context only once, and lets ThenSequence
		/// pull a queued sequence back out of that context.
		/// </summary>
		bool hasBeenQueued;
		
		/// <summary>
		/// If running, the sequence will be evaluated every frame as part of its context's Update call.
		/// Running is the default state of a Sequence, and a sequence remains running until it is completed.
		/// </summary>
		public bool isRunning = true;
		
		/// <summary>
		/// If assigned, the sequence will use the assigned name as its key when assigned to a context.
		/// </summary>
		public string name = null;
		
		/// <summary>
		/// Indicates whether the sequence is a subsequence.
		/// </summary>
		protected bool isSubSequence;
		
		/// <summary>
		/// The context of this sequence.  Contexts are used to group together sequences.
		/// </summary>
		public SequencerContext context = null;
		/// <summary>
		/// Set only by ThenSequence; a non-null value marks this sequence as nested.
		/// </summary>
		Sequence parentSequence;
		/// <summary>
		/// OnlyOnce flags this item so it is recycled rather than requeued, even while repeatCount
		/// is non-zero.
		/// </summary>
		SequenceItem lastItem; // used to track the last item added to this sequence.  This is what's used to make sequences "non-repeating"
		
		//  #### PROPERTIES ##### //
		
		/// <summary>
		/// Returns the number of items remaining in the sequence
		/// </summary>
		public int Count {
			get {
				return sequence.Count;
			}
		}
		
		// Tests whether the sequence is a subsequence, and whether it's parent also has a repeat count
		bool WillParentSequenceRepeat() 
		{
			// Not a subsequence?  Then there's no possibility.
			if (parentSequence == null) return false;
			
			// If we have a parent, test whether it will repeat
			if (parentSequence.isSubSequence) {
				// Nested subsequences defer to the outermost parent, since only a top-level
				// sequence's repeatCount decides whether the whole tree replays.
				return parentSequence.WillParentSequenceRepeat();
			}
			
			// Non-zero includes -1, so a parent that repeats forever keeps its children requeueing
			// forever.
			return parentSequence.repeatCount != 0;
		}
		
		///<summary>
		/// Stops playing the sequence.  Sequence remains in the same state it was at while paused.
		/// Running a sequence or calling Update(float) will resume playing the sequence.
		///</summary>
		public void Paused()
		{
			isRunning = false;
		}
		
		///<summary>
		/// Identifies whether all sequence actions have been completed.
		/// </summary>
		public bool IsComplete {
			// With repeatCount -1 this is never true, so a forever-repeating sequence is only
			// removed by Stop or StopAllActionSequences.
			get { return sequence.Count == 0 && repeatCount == 0; }
		}
		
		//  #### EXECUTION METHODS ##### //
		void RequeueActionsForRepeat() 
		{
			// If we've completed the current series of actions, then 
			if (sequence.Count == 0) {
				// requeue all stored items
				foreach (var item in itemsForRequeue) {
					// Items come back in the order they finished, which is the order they were
					// first added.
					sequence.Enqueue(item);
				}
				// Once repeatCount reaches -1 it stays there, so a forever sequence never counts
				// down to zero. For example, Repeat(3) stores 2, and the count goes 2 to 1 to 0,
				// giving three passes in total.
				itemsForRequeue.Clear();
				
				// then decrement the repeat count
				repeatCount = Mathf.Max(repeatCount - 1, -1);
			}
		}
		
		/// <summary>
		/// Updates the state of the ActionSequence by UnityEngine.Time.detaTime.
		/// </summary>
		/// <remarks>
		/// Sequences are updated using delta-time, so for games that have a pausable timescale, Sequences may be easier to work with than coroutines.
		/// </remarks>
		public void Update() 
		{
			// automatically called when polled as part of an ActionContext (which is managed by the ActionContainer singleton)
			if(!hasStarted) {
				hasStarted = true;
				// Once set, hasStarted makes every Then method log an error, yet the item is still
				// added.
				originalRepeatCount = repeatCount; // for things like subsequences, it's important to know what their repeat count originally was
			}
			
			if (sequence.Count == 0) {
				// A subsequence with repeatCount 0 still requeues while its parent will repeat, so
				// it can replay on the parent's next pass.
				if (repeatCount == 0 && !WillParentSequenceRepeat()) {
					return;
				} else {
					RequeueActionsForRepeat();
					// A pass with nothing to run (every item OnlyOnce, or none) ends in this frame.
					if (sequence.Count == 0) return;
				}
			}
			
			// Only the front item advances each frame, so a queue of N instant actions takes N
			// frames to run through.
			var action = sequence.Peek();
			// The timer is stored per item and reset on requeue, so every pass of a repeat
			// measures its wait from zero.
			action.timer += Time.deltaTime;
			
			switch (action.type) 
			{
			case SequenceItemType.Action:
				// Instant actions run on their first frame and are dequeued immediately.
				action.action(); // pop the function call!
				RecycleOrRequeueItem(action);
				break;
				
			case SequenceItemType.TimeWait:
				if (action.timer >= action.interval)
					RecycleOrRequeueItem(action);
				break;
				
			case SequenceItemType.ConditionWait:
				if(action.condition(action.timer))
					RecycleOrRequeueItem(action);
				break;
				
			case SequenceItemType.IntervalUpdate:
				// The elapsed time is clamped so the last frame delivers exactly interval even if
				// deltaTime overshoots, for example 1.05 becomes 1.0 with an interval of 1.0.
				float t = Mathf.Min(action.timer, action.interval);
				if (action.intervalFunction != null)
					t = action.intervalFunction(t, action.interval);
				action.intervalAction(t); // yep, another function call!
			
				if(action.timer >= action.interval)
					RecycleOrRequeueItem(action);
				break;
				
			case SequenceItemType.Subsequence:
				// All subsequences in an item advance in parallel each frame, and the item ends
				// only when the last of them completes.
				bool completed = true; // check if every subsequence has completed... if so, re-queue this action
				
				foreach(var subsequence in action.subsequences) {
					if(!subsequence.IsComplete)
						subsequence.Update();
					if(!subsequence.IsComplete)
					   	completed = false;
				}
				
				if(completed) {
					RecycleOrRequeueItem(action);
					if(action.subsequences != null) {
						foreach(var subsequence in action.subsequences) {
							// Restores each child's repeat budget so the next pass of the parent
							// replays them in full.
							subsequence.repeatCount = subsequence.originalRepeatCount;
						}
					}
				}
				break;
				
			case SequenceItemType.AnimationCurveUpdate:
				// The time is clamped to the curve's last key, then the curve maps that time to
				// the value handed to intervalAction.
				float t2 = Mathf.Min(action.timer, action.interval);
				if (action.animationCurve != null)
					t2 = action.animationCurve.Evaluate(t2);
				action.intervalAction(t2); // yep, another function call!
			
				if(action.timer >= action.interval)
					RecycleOrRequeueItem(action);
				break;
			}
		}
		
		//  #### INTERNAL METHODS ##### //
		void RecycleOrRequeueItem(SequenceItem item) 
		{
			// Every path through this method dequeues the front item, which assumes item is the
			// head of sequence; callers always pass Peek().
			lock(sequence)
			{
				// && binds tighter than ||, so this reads as (repeating and not letExpire) or
				// (subsequence and parent repeats). In the second case a subsequence requeues even
				// an item marked letExpire.
				if ((repeatCount != 0 && !item.letExpire) || (isSubSequence) && WillParentSequenceRepeat())
				{
					// requeue to sequence
					item.timer = 0.0f;
					if(item.subsequences != null) {
						foreach(var subsequence in item.subsequences) {
							// A requeued subsequence item gives its children back their items and
							// counts here, so they replay in full when the item runs again.
							subsequence.RequeueActionsForRepeat();
							subsequence.repeatCount = subsequence.originalRepeatCount;
						}
					}
					sequence.Dequeue();
					itemsForRequeue.Enqueue(item);
				}
				else
				{
					sequence.Dequeue();
					// Recycling an item also disposes any subsequences it owns.
					item.Recycle(); // remove from sequence and recycle
				}
			}
		}
		
		void EnqueueActionItem(SequenceItem item) 
		{
			lastItem = item;
			sequence.Enqueue(item);
		}
		
		//  #### SEQUENCE CONSTRUCTION METHODS ##### //
		
		/// <summary>
		/// Adds an action to the end of the sequence to be called immediately following the completion of the previous action in the sequence.
		/// ActionSequence will call the provided action exactly once.
		/// </summary>
		/// <remarks>
		/// Due to possible compiler optimizations, it is recommended that all Sequence constructing methods, such as Sequence.Then,
		/// receive an delegate that was defined, and not implicity instantiated via closure.
		/// For instance, the following function would not generate any temporary allocations:
		///  <code>
		///  float var;
		///  Sequence YourFunction() {
		///    return new Sequence().Then(SetVar);
		///    
		///    void SetVar() { var = 42.0f; }
		///  }
		///  </code>
		///  However, if, instead, the function used was this:
		///  <code>
		///  float var;
		///  Sequence YourFunction() {
		///    return new Sequence().Then(() => { var = 42.0f; } }   // implicitly instantiated closure will cause allocations.
		///  }
		///  </code>
		///  The new Action implicitly instantiated by Sequence.Then will cause an allocation when it's run.
		/// </remarks>
		/// <param name='action'>
		/// The action to perform after the previous one has finished.
		/// </param>
		public Sequence ThenDo(SequenceItem.InstantAction action) 
		{
			if(hasStarted) Debug.LogError("Cannot modify an action sequence once it has started.");
			var item = SequenceItem.NewFromCache();
			
			item.type = SequenceItemType.Action;
			item.action = action;
			
			EnqueueActionItem(item);
			
			return this;
		}
		/// <summary>
		/// Adds a wait period before proceeding to the next item in the sequence.  
		/// </summary>
		/// <param name='seconds'>
		/// Seconds.
		/// </param>
		public Sequence ThenWaitFor(float seconds) 
		{
			if(hasStarted) Debug.LogError("Cannot modify an action sequence once it has started.");
			
			// Waits of about zero add no item, so they cost no frame.
			if(seconds <= 0.00001f) // early-out if the wait time is <= 0;
				return this;
			var item = SequenceItem.NewFromCache();
			
			item.type = SequenceItemType.TimeWait;
			item.interval = seconds;
			
			EnqueueActionItem(item);
			
			return this;
		}
		
		/// <summary>
		/// Adds a wait period before proceeding to the next item in the sequence.  
		/// 
		/// </summary>
		/// <param name='predicate'>
		/// A function predicate.  When the func() passed will return true to continue the sequence.
		/// The parameter t represents the elapsed time in seconds since the sequence began.
		/// </param>
		public Sequence ThenWaitUntil(SequenceItem.ConditionPredicate condition) 
		{
			if(hasStarted) {
				Debug.LogError("Cannot modify an action sequence once it has started.");
			}
			var item = SequenceItem.NewFromCache();
			
			item.type = SequenceItemType.ConditionWait;
			item.condition = condition;
			
			EnqueueActionItem(item);
			
			return this;
		}
		
		
		/// <summary>
		/// Adds an animation to the sequence.  
		/// 
		/// </summary>
		/// <param name='action'>
		/// The IntervalAction to invoke as part of the animation.  The IntervalAction is presented with values of 
		/// </param>
		/// <param name='intervalSeconds'>
		/// How long the animation will play for.
		/// </param>
		/// <param name='valueFunction'>
		/// Which interval function to use.
		/// </param>
		public Sequence ThenAnimate(SequenceItem.IntervalAction action, float intervalSeconds, IntervalFunction valueFunction = IntervalFunction.Linear) 
		{
			if(hasStarted) {
				Debug.LogError("Cannot modify an action sequence once it has started.");
			}
			var item = SequenceItem.NewFromCache();
			
			item.type = SequenceItemType.IntervalUpdate;
			item.interval = intervalSeconds;
			item.intervalAction = action;
			// The enum is resolved to an evaluator when the item is built, not on every frame.
			item.intervalFunction = valueFunction.GetEvaluator();
			
			EnqueueActionItem(item);
			
			return this;
		}
		
		public Sequence ThenAnimate(SequenceItem.IntervalAction action, float intervalSeconds, IntervalFunctionExtensions.Evaluator valueFunctionEvaluator) 
		{
			if(hasStarted) {
				Debug.LogError("Cannot modify an action sequence once it has started.");
			}
			var item = SequenceItem.NewFromCache();
			
			item.type = SequenceItemType.IntervalUpdate;
			item.interval = intervalSeconds;
			item.intervalAction = action;
			item.intervalFunction = valueFunctionEvaluator;
			
			EnqueueActionItem(item);
			
			return this;
		}
		
		public Sequence ThenAnimate(SequenceItem.IntervalAction action, AnimationCurve animCurve) 
		{
			if(hasStarted) {
				Debug.LogError("Cannot modify an action sequence once it has started.");
			}
			// An empty curve has no last key from which to take a duration, so it is rejected
			// before keys is indexed.
			if(animCurve == null || animCurve.length == 0) {
				Debug.LogError("Error in ActionSequence.ThenAnimate: Empty animation curve.");
				return this;
			}
			
			var item = SequenceItem.NewFromCache();
			
			item.type = SequenceItemType.AnimationCurveUpdate;
			item.animationCurve = animCurve;
			// The animation lasts until the time of the curve's final key.
			item.interval = animCurve.keys[animCurve.length - 1].time;
			item.intervalAction = action;
			
			EnqueueActionItem(item);
			
			return this;
		}
		
		public Sequence ThenSequence(params SubsequenceAction[] subsequences) 
		{
			if(hasStarted) {
				Debug.LogError("Cannot modify an action sequence once it has started.");
			}
			if(subsequences == null || subsequences.Length == 0) {
				return this;
			}
			
			var item = SequenceItem.NewFromCache();
			
			item.type = SequenceItemType.Subsequence;
			item.subsequences = new List<Sequence>();
			foreach(var func in subsequences) {
				// Subsequences built from callbacks come from the cache and are owned by the item,
				// which disposes them when it is recycled.
				Sequence subSeq = Sequence.NewSequenceFromCache();
				subSeq.isSubSequence = true;
				subSeq.parentSequence = this;
				
				// The callback fills in the subsequence before it is attached, so it sees
				// parentSequence already set.
				func(subSeq);
				
				item.subsequences.Add(subSeq);
			}
			
			EnqueueActionItem(item);
			
			return this;
		}
		
		public Sequence ThenSequence(params Sequence[] subsequences) 
		{
			if(hasStarted) {
				Debug.LogError("Cannot modify an action sequence once it has started.");
			}
			if(subsequences == null || subsequences.Length == 0) {
				return this;
			}
			
			var item = SequenceItem.NewFromCache();
			
			item.type = SequenceItemType.Subsequence;
			item.subsequences = new List<Sequence>();
			foreach(var subSeq in subsequences) {
				// if we're trying to add a sequence to a subsequence, and that sequence has begun executing... we have a problem.
				// so, we are going to remove that sequence from the context.
				if (subSeq.hasBeenQueued)
				{
					// A sequence still waiting in its context's new list is pulled out so the
					// context and the parent do not both update it; one already active cannot be
					// pulled out this way.
					if (!subSeq.context.DequeueSequence(subSeq))
					{
						Debug.LogError("Cannot sequence ActionSequences that have already begun executing.  See ThenSequence documentation.");
					}
				}

				if (subSeq.parentSequence != null) {
					Debug.LogError("Cannot add a sequence that is already a subsequence of another sequence.");
				}
				
				subSeq.isSubSequence = true;
				subSeq.parentSequence = this;
				// Adopting the parent's context makes Stop on the child go through the parent's
				// context.
				subSeq.context = this.context;
				
				item.subsequences.Add(subSeq);
			}
			
			EnqueueActionItem(item);
			
			return this;
		}
		
		// stops the sequence from repeating anything after this point
		/// <summary>
		/// After the sequence is completed, it will run the items in the sequence *count* number of times before dequeing itself.
		/// </summary>
		/// <remarks>
		/// This will have a reult on *all* the actions *before* this one.
		/// This makes it possible to, say, do entrance tweens repeatedly, but without doing exit tweens 
		/// </remarks>
		/// <param name='repeatCount'>
		/// The number of extra repeats.
		/// </param>
		public Sequence Repeat(int repeatCount) 
		{
			if(hasStarted) {
				Debug.LogError("Cannot modify an action sequence once it has started.");
			}
			if(repeatCount < 1) {
				Debug.LogError("Repeat count should be non-negative and non-zero.  For repeating forever, use RepeatForever.");
				return this;
			}
			// Stored as extra passes: Repeat(1) gives 0, meaning one pass in total.
			this.repeatCount = repeatCount-1;
			
			return this;
		}
		/// <summary>
		/// After the sequence is completed, it's actions will repeat ad infinitum.
		/// </summary>
		/// <remarks>
		/// RepeatForever, when assigned to the first action below, will cause some interesting effects.  Check the demo scene.
		/// To stop subsequent (and previous) actions from repeating, just call OnlyOnce.  For stopping all repeating actions within a context,
		/// see StopAllActionSequences of the ActionContext class.
		/// </remarks>
		public Sequence RepeatForever() 
		{
			if(hasStarted) {
				Debug.LogError("Cannot modify an action sequence once it has started.");
			}
			repeatCount = -1;
			
			return this;
		}
		
		/// <summary>
		/// After the last sequence is completed, it will cease repeating its actions, and dequeue itself.
		/// </summary>
		/// <remarks>
		/// This is useful for initialization animations that you only want to run once.
		/// </remarks>
		public Sequence OnlyOnce() 
		{
			if(hasStarted) {
				Debug.LogError("Cannot modify an action sequence once it has started.");
			}
			if(lastItem != null)
			{
				// Only the most recently added item is marked; every other item still repeats.
				lastItem.letExpire = true;
			}
			
			return this;
		}
		
		/// <summary>
		/// Removes the sequence from it's enclosing ActionContext, if assigned.
		/// </summary>
		public void Stop() 
		{
			if(context != null) {
				context.StopSequence(this);
			} else {
				Debug.LogError("ActionSequence with no context attempting to be stopped.");
				// Without a context there is no list to remove it from, so it is recycled
				// directly.
				this.Dispose();
			}
		}
		
		/// <summary>
		/// Adds the sequence to an ActionContext, allowing the sequence to Update at least once.
		/// </summary>
		/// <remarks>
		/// A sequence will not begin executing until it is queued with Run().  However, if the sequence is a subsequence---i.e, it was added
		/// as a subsequence of a larger sequence---then it will begin executing as soon as it's parent sequence begins executing.
		///
		/// If an already executing sequence is dequeued, by using context.DequeueSequence, or is added to a subsequence via ThenSequence,
		/// it will throw an error.   
		/// </remarks>
		public Sequence Run() {
			// Subsequences are driven by their parent's Update and must never also be queued in a
			// context.
			if (isSubSequence)
				return this;
				
			if (!hasBeenQueued) {
				// Throws if context is null, so the sequence must come from a context or have one
				// assigned first.
				context.EnqueueSequence(this);
				hasBeenQueued = true;
			}
			
			return this;
		}
		
		public static Sequence NewSequenceFromCache()
		{
			return sequenceCache.Count > 0? sequenceCache.Pop() : new Sequence();
		}
		
		/// <summary>
		/// Recycles the current sequence and pushes it back onto the ActionSequence cache stack, allowing it to be reused without instantiation.
		/// </summary>
		public void Recycle() {
			lock(this)
			{
				// Listeners fire before the state is reset, so a SequenceHandle clears its
				// reference while this object is still intact.
				onSequenceCompleted(this);
				// Zeroing repeatCount first makes RecycleOrRequeueItem recycle every item instead
				// of requeueing it, so the loop drains the queue. A subsequence whose parent still
				// repeats moves its items to itemsForRequeue, which is recycled below.
				repeatCount = 0;
				while(sequence.Count > 0) {
					var action = sequence.Peek();
					RecycleOrRequeueItem(action);
				}
				foreach(var item in itemsForRequeue) {
					item.Recycle();
				}
				itemsForRequeue.Clear();
				
				// A reused sequence starts as a new, running, top-level one.
				isSubSequence = false;
				parentSequence = null;
				isRunning = true;
				lastItem = null;
				originalRepeatCount = 0;
				
				// Pushed before the remaining fields are reset, so the reset must stay inside this
				// method to finish before any reuse.
				sequenceCache.Push(this);
				context = null;
				
				hasStarted = false;
				// Clears all subscribers so a reused sequence does not notify its old owners.
				onSequenceCompleted = (Sequence a) => {};
				hasBeenQueued = false;
			}
		}
		
		public void Dispose() {
			Recycle();
		}
	}
}

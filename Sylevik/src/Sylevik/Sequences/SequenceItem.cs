using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sylevik.Sequences 
{
	/// <summary>
	/// A pooled step of a Sequence; type selects which of the delegate and curve fields Update
	/// reads.
	/// </summary>
	public class SequenceItem {
		static readonly Stack<SequenceItem> itemCache = new Stack<SequenceItem>();
		
		public SequenceItemType type; // The type of sequence item
		public float timer; // used for tracking state for timed actions
		
		// Time related properties
		public float interval; // the duration of a given sequence item, or subsequence.
		public IntervalAction intervalAction; // the action that is executed every frame of a given interval, or when a subsequence ends.
		
		// Other action types
		public InstantAction action;
		
		// wait for frame
		public ConditionPredicate condition;
		
		// animation curve action
		public IntervalFunctionExtensions.Evaluator intervalFunction; // used to scale the [0,1] values passed to intervalAction
		/// <summary>
		/// Only used by AnimationCurveUpdate items; intervalFunction is only used by IntervalUpdate
		/// items.
		/// </summary>
		public AnimationCurve animationCurve;
		
		// subsequences
		public List<Sequence> subsequences;
		
		/// <summary>
		/// Set by OnlyOnce so the item is recycled instead of requeued when its sequence repeats.
		/// </summary>
		public bool letExpire;
		
		public void Recycle() {
			intervalAction = null;
			action = null;
			letExpire = false;
			condition = null;
			intervalFunction = null;
			timer = 0;
			animationCurve = null;
			interval = 0.0f;
			if(subsequences != null) {
				foreach(var seq in subsequences) {
					// Disposing a subsequence recycles its own items in turn, so a nested tree is
					// freed from the top down.
					seq.Dispose();
				}
				subsequences.Clear();
				subsequences = null; // garbage collected.. do not store allocations for subsequences
			}
			// type is not reset here; every Then method sets it again after taking an item from
			// the cache.
			itemCache.Push(this);
		}
		
		public static SequenceItem NewFromCache() {
			return itemCache.Count > 0? itemCache.Pop() : new SequenceItem();
		}
		// #### HELPER ACTION TYPES #### //
		/// <summary>
		/// Callback for a predicate used in condition waits
		/// </summary>
		public delegate bool ConditionPredicate(float t);
		
		/// <summary>
		/// Callback for a SequenceItemType.Action item.
		/// </summary>
		public delegate void InstantAction();
		
		/// <summary>
		/// Callback for a time-based animation.
		/// </summary>
		public delegate void IntervalAction(float t);
	}
}

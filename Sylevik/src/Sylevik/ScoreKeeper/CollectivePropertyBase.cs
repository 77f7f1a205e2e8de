using UnityEngine;
using System;
using System.Collections.Generic;

namespace Sylevik.ScoreKeeper
{
	/// <summary>
	/// One named step in a collective property's pipeline; filter maps the running value to the
	/// next one.
	/// </summary>
	public class PropertyInfluence<T>
	{
		public delegate T FilterFunction(T value);

		public string id;

		public FilterFunction filter;

		public PropertyInfluence(string id, FilterFunction filter)
		{
			this.id = id;
			this.filter = filter;
		}

		public T Filter(T value)
		{
			return filter (value);
		}
	}

	/// <summary>
	/// Value is the base passed through every influence in insertion order, so the order of
	/// application matters: with base 10, Add 5 then Multiply 2 gives 30, while the reverse gives
	/// 25.
	/// </summary>
	public abstract class CollectivePropertyBase<T> : PropertyBase<T> where T : System.IComparable
	{
		List<PropertyInfluence<T> > _influences = new List<PropertyInfluence<T>>();
		/// <summary>
		/// Mirrors the ids in _influences so membership checks avoid a list scan; both collections
		/// must be updated together.
		/// </summary>
		HashSet<string> _influenceIds = new HashSet<string>();

		T _currentBase;

		bool _continuousUpdate = false;

		public CollectivePropertyBase (SaveData.VariantDictionary parent, Identifier<T> id) : base (parent, id)
		{
			// The stored value is the base, so the first update leaves it as it was.
			_currentBase = parent.Get (id);
			UpdateValue ();
		}

		public CollectivePropertyBase (SaveData.VariantDictionary parent, Identifier<T> id, T baseValue) : base (parent, id)
		{
			_currentBase = baseValue;
			// Writes the base into the save dictionary under the same id before the first computed
			// value is set.
			parent.Set (id, baseValue);
			UpdateValue ();
		}

		public CollectivePropertyBase () : base()
		{
			UpdateValue ();
		}

		public CollectivePropertyBase (T baseValue) : base()
		{
			_currentBase = baseValue;
			UpdateValue ();
		}

		public bool IsContinuousUpdate {
			get {
				return _continuousUpdate;
			}
			set {
				_continuousUpdate = value;
			}
		}

		public override T Value 
		{
			get {
				// When set, every read rebuilds the value, so influences whose output changes
				// between calls are picked up without an explicit UpdateValue.
				if(_continuousUpdate)
				{
					UpdateValue ();
				}
				return base.Value;
			}
			// Assignments are discarded on purpose; the value can change only through BaseValue or
			// the influences.
			set {
			}
		}

		public string DebugString()
		{
			T currentMix = _currentBase;
			string dStr = "(base): " + currentMix;
			for(int i = 0; i < _influences.Count; i ++)
			{
				PropertyInfluence<T> influence = _influences[i];
				currentMix = influence.Filter (currentMix);
				dStr += ", (" + influence.id + "):" + currentMix;
			}
			return dStr;
		}

		public T BaseValue
		{
			get { return _currentBase; }
			set 
			{
				_currentBase = value;
				UpdateValue ();
			}
		}

		public void UpdateValue()
		{
			T currentMix = _currentBase;
			for(int i = 0; i < _influences.Count; i ++)
			{
				PropertyInfluence<T> influence = _influences[i];
				currentMix = influence.Filter (currentMix);
			}

			// Passes the previous value in, presumably so the base class can fire its will-change
			// and change events.
			SetValue (base.Value, currentMix);
		}

		//Applies an influence with the given ID.  If one already exists, then it is updated instead
		public PropertyInfluence<T> ApplyInfluence(string id, PropertyInfluence<T>.FilterFunction filterFunc)
		{
			if(_influenceIds.Contains (id))
			{
				// Reapplying an existing id keeps that influence's place in the order and only
				// swaps its function.
				return UpdateInfluence(id, filterFunc);
			}

			var influence = new PropertyInfluence<T> (id, filterFunc);
			_influenceIds.Add (id);
			_influences.Add (influence);

			UpdateValue ();

			return influence;
		}

		//Updates an existing influence with a new function
		public PropertyInfluence<T> UpdateInfluence(string id, PropertyInfluence<T>.FilterFunction filterFunc)
		{
			//Find the influence to update
			for(int i = 0; i < _influences.Count; i ++)
			{
				var influence = _influences[i];
				if(influence.id == id)
				{
					influence.filter = filterFunc;
					UpdateValue ();
					return influence;
				}
			}


			// Reached only when _influenceIds and _influences disagree about an id.
			return null;
		}

		//Removes an influence based on an Id
		public void RemoveInfluence(string id)
		{
			if(_influenceIds.Contains (id))
			{
				PropertyInfluence<T> toRemove = null;
				//Remove from the hashset
				_influenceIds.Remove (id);

				//Loop through all influences looking for one that matches the Id
				for(int i = 0; i < _influences.Count; i ++)
				{
					var influence = _influences[i];

					//Stop and mark that the loop should stop and that we found one
					if(influence.id == id)
					{
						toRemove = influence;
						break;
					}
				}

				//Remove that influence and update the value
				if(toRemove != null)
				{
					_influences.Remove (toRemove);
					// The value is recomputed only when an influence was actually removed.
					UpdateValue ();
				}
			}
		}

		public bool HasInfluence(string id)
		{
			return _influenceIds.Contains (id);
		}
	}
}

/*
 * Extends IProperty with influences keyed by string id, each applied or updated through a filter
 * function, plus a base value, a continuous-update flag and a debug string.
 */
using System;

namespace Sylevik.ScoreKeeper {
	public interface ICollectiveProperty<T> : IProperty<T> where T : IComparable {
		new bool IsContinuousUpdate { get;set; }
		new T Value { get; set; }
		new T BaseValue { get; set; }
		new void UpdateValue();
		PropertyInfluence<T> ApplyInfluence(string id, PropertyInfluence<T>.FilterFunction filterFunc);
		PropertyInfluence<T> UpdateInfluence(string id, PropertyInfluence<T>.FilterFunction filterFunc);
		void RemoveInfluence(string id);
		string DebugString();
		bool HasInfluence(string id);
	}
}

/*
 * Declares a comparable value with change events, a lock flag and a VariantDictionary parent.
 */
using System;

namespace Sylevik.ScoreKeeper {
	public interface IProperty<T> where T : IComparable {
		event Action<T> onChange;
		event Action<T, T> onWillChange;
		bool lockStat { get;set; }
		T Value { get; set; }
		VariantDictionary Parent { get; }
	}
}

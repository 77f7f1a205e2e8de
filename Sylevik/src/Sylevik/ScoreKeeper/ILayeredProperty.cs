/*
 * Adds a settable integer Index to the IProperty contract for comparable values.
 */
using System;

namespace Sylevik.ScoreKeeper {
	public interface ILayeredProperty<T> : IProperty<T> where T : IComparable {
		int Index { get; set; }
	}
}

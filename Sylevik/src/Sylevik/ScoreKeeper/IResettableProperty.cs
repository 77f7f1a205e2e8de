/*
 * Adds a Reset method to the IProperty contract for comparable values.
 */
using System;

namespace Sylevik.ScoreKeeper {
	public interface IResettableProperty<T> : IProperty<T> where T : IComparable
	{
		void Reset();
	}
}

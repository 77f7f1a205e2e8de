using System;
namespace Sylevik.Core {
	/// <summary>
	/// ConditionType defines generic condition types
	/// </summary>
	public enum ConditionType {
		/// <summary>
		/// Each trailing number is the member's value; keep it in step if members are reordered.
		/// </summary>
		Equal,					// 0, if ==
		LessThan,				// 1, if <
		GreaterThan,			// 2, if >
		LessThanOrEqual,		// 3, if <=
		GreaterThanOrEqual,		// 4, if >=
		NotEqual				// 5, if !=
	}
	/// <summary>
	/// Check compares the given value against the condition's own settings.
	/// </summary>
	public interface ICondition<T> where T : IComparable {
		bool Check(T other);
	}
	
	/// <summary>
	/// RangeConditionType defines generic range condition types
	/// </summary>
	public enum RangeConditionType {
		// inside exclusive category
		Within,					// 0, if upper > other > lower
		/// <summary>
		/// The Within members tell which bounds count as inside, e.g. lower 0, upper 10: Within
		/// rejects 10, WithinInclusive accepts 10.
		/// </summary>
		WithinInclusive,		// 1, if upper >= other >= lower
		WithinUpperInclusive,	// 2, if upper >= other > lower
		WithinLowerInclusive,	// 3, if upper > other >= lower


		// outside exclusive category
		Outside,				// 4, if other > upper ||  other < lower
		/// <summary>
		/// OutsideInclusive counts a value equal to either bound as outside, so a value of 0 with
		/// bounds 0 and 10 passes.
		/// </summary>
		OutsideInclusive,		// 5, if other >= upper || other <= lower
		OutsideUpperInclusive,	// 6, if other >= upper || other < lower
		OutsideLowerInclusive	// 7, if other > upper || other <= lower
	}
}

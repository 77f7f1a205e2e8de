using System;

namespace Sylevik.Core {

	/// <summary>
	/// A generic condition that tests a value of IComparable type
	/// </summary>
	[Serializable]
	public class Condition<T> : ICondition<T> where T : IComparable {

		public ConditionType type;
		public T target;

		public Condition() { }
		public Condition(ConditionType type, T target) {
			this.type = type;
			this.target = target;
		}

		public override bool Equals(object obj) { 
			if (obj == null || this.GetType() != obj.GetType())
				return false;

			var other = obj as Condition<T>;
			// Equal only for the same exact runtime type, so a FloatCondition never equals a plain
			// Condition<float>.
			return this.type == other.type && this.target.Equals(other.target);
		}
		public override int GetHashCode() {
			// The product is 0 whenever the target hashes to 0, so all such conditions share one
			// hash; equal objects still hash alike.
			return this.type.GetHashCode() * this.target.GetHashCode();
		}

		/// <summary>
		/// Check if the condition is satisfied by the specified value.
		/// </summary>
		public bool Check(T other) {
			// An unknown enum value falls to Equal.
			switch(this.type) {
			case ConditionType.Equal:
			default:
				// Compares other against target, so for LessThan a value of 3 with target 5
				// passes.
				return other.CompareTo(target) == 0;
			case ConditionType.LessThan:
				return other.CompareTo(target) < 0;
			case ConditionType.GreaterThan:
				return other.CompareTo(target) > 0;
			case ConditionType.LessThanOrEqual:
				return other.CompareTo(target) <= 0;
			case ConditionType.GreaterThanOrEqual:
				return other.CompareTo(target) >= 0;
			case ConditionType.NotEqual:
				return other.CompareTo(target) != 0;
			}
		}

		/// <summary>
		/// Returns a condition that evaluates a value to be equal to the target.
		/// </summary>
		public static Condition<T> Equal(T target) { return new Condition<T>(ConditionType.Equal, target); }
		/// <summary>
		/// Returns a condition that evaluates a value to be less than the target.
		/// </summary>
		public static Condition<T> LessThan(T target) { return new Condition<T>(ConditionType.LessThan, target); }
		/// <summary>
		/// Returns a condition that evaluates a value to be greater than the target.
		/// </summary>
		public static Condition<T> GreaterThan(T target) { return new Condition<T>(ConditionType.GreaterThan, target); }
		/// <summary>
		/// Returns a condition that evaluates a value to be less than or equal to the target.
		/// </summary>
		public static Condition<T> LessThanOrEqual(T target) { return new Condition<T>(ConditionType.LessThanOrEqual, target); }
		/// <summary>
		/// Returns a condition that evaluates a value to be greater than or equal to the target.
		/// </summary>
		public static Condition<T> GreaterThanOrEqual(T target) { return new Condition<T>(ConditionType.GreaterThanOrEqual, target); }
		/// <summary>
		/// Returns a condition that evaluates a value to be not equal to the target.
		/// </summary>
		public static Condition<T> NotEqual(T target) { return new Condition<T>(ConditionType.NotEqual, target); }
	}

	/// <summary>
	/// A condition that tests whether a value of IComparable type is within a range.
	/// </summary>
	[Serializable]
	public class RangeCondition<T> : ICondition<T> where T : IComparable{

		public RangeConditionType type;
		public T min;
		public T max;

		public RangeCondition() { }
		public RangeCondition(RangeConditionType type, T min, T max) {
			this.type = type;
			this.min = min;
			this.max = max;
		}

		public override bool Equals(object obj) {
			if (obj == null || this.GetType() != obj.GetType())
				return false;

			var other = obj as RangeCondition<T>;
			return this.type == other.type && this.min.Equals(other.min) && this.max.Equals(other.max);
		}
		public override int GetHashCode() {
			// As with Condition, the product is 0 when either bound hashes to 0.
			return this.type.GetHashCode() * this.min.GetHashCode() * this.max.GetHashCode();
		}

		/// <summary>
		/// Check if the condition is satisfied by the specified value.
		/// </summary>
		public bool Check(T other) {
			// An unknown enum value falls to Within, the exclusive range.
			switch(this.type) {
			case RangeConditionType.Within:
			default:
				// With min 0 and max 10, 0 and 10 fail and 5 passes.
				return this.min.CompareTo(other) < 0 && other.CompareTo(this.max) < 0;
			case RangeConditionType.WithinInclusive:
				// If min exceeds max, no value passes any Within form, and every value passes the
				// Outside forms.
				return this.min.CompareTo(other) <= 0 && other.CompareTo(this.max) <= 0;
			case RangeConditionType.WithinUpperInclusive:
				return this.min.CompareTo(other) < 0 && other.CompareTo(this.max) <= 0;
			case RangeConditionType.WithinLowerInclusive:
				return this.min.CompareTo(other) <= 0 && other.CompareTo(this.max) < 0;
			case RangeConditionType.Outside:
				// With min 0 and max 10, only values below 0 or above 10 pass.
				return other.CompareTo(this.min) < 0 || this.max.CompareTo(other) < 0;
			case RangeConditionType.OutsideInclusive:
				// Inclusive outside also passes the bounds themselves, so 0 and 10 pass and 5
				// fails.
				return other.CompareTo(this.min) <= 0 || this.max.CompareTo(other) <= 0;
			case RangeConditionType.OutsideUpperInclusive:
				return other.CompareTo(this.min) < 0 || this.max.CompareTo(other) <= 0;
			case RangeConditionType.OutsideLowerInclusive:
				return other.CompareTo(this.min) <= 0 || this.max.CompareTo(other) < 0;
			}
		}

		/// <summary>
		/// Returns a condition that evaluates a value to be between a minimum and maximum, not inclusive.
		/// </summary>
		public static RangeCondition<T> Within(T min, T max) { return new RangeCondition<T>(RangeConditionType.Within, min, max); }
		/// <summary>
		/// Returns a condition that evaluates a value to be between a minimum and maximum, inclusive.
		/// </summary>
		public static RangeCondition<T> WithinInclusive(T min, T max) { return new RangeCondition<T>(RangeConditionType.WithinInclusive, min, max); }
		/// <summary>
		/// Returns a condition that evaluates a value to be between a minimum and maximum, inclusive at the maximum.
		/// </summary>
		public static RangeCondition<T> WithinUpperInclusive(T min, T max) { return new RangeCondition<T>(RangeConditionType.WithinUpperInclusive, min, max); }
		/// <summary>
		/// Returns a condition that evaluates a value to be between a minimum and maximum, inclusive at the minimum.
		/// </summary>
		public static RangeCondition<T> WithinLowerInclusive(T min, T max) { return new RangeCondition<T>(RangeConditionType.WithinLowerInclusive, min, max); }
		/// <summary>
		/// Returns a condition that evaluates a value to be outside a minimum and maximum, not inclusive.
		/// </summary>
		public static RangeCondition<T> Outside(T min, T max) { return new RangeCondition<T>(RangeConditionType.Outside, min, max); }
		/// <summary>
		/// Returns a condition that evaluates a value to be outside a minimum and maximum, inclusive.
		/// </summary>
		public static RangeCondition<T> OutsideInclusive(T min, T max) { return new RangeCondition<T>(RangeConditionType.OutsideInclusive, min, max); }
		/// <summary>
		/// Returns a condition that evaluates a value to be outside a minimum and maximum, inclusive at the maximum.
		/// </summary>
		public static RangeCondition<T> OutsideUpperInclusive(T min, T max) { return new RangeCondition<T>(RangeConditionType.OutsideUpperInclusive, min, max); }
		/// <summary>
		/// Returns a condition that evaluates a value to be outside a minimum and maximum, inclusive at the minimum.
		/// </summary>
		public static RangeCondition<T> OutsideLowerInclusive(T min, T max) { return new RangeCondition<T>(RangeConditionType.OutsideLowerInclusive, min, max); }
	}

	/// <summary>
	/// Non-generic subclasses give Unity a concrete type it can serialize and show in the
	/// inspector.
	/// </summary>
	[Serializable]
	public class FloatCondition : Condition<float> { }

	[Serializable]
	public class IntCondition : Condition<int> { }

	[Serializable]
	public class LongCondition : Condition<long> { }

	[Serializable]
	public class FloatRangeCondition : RangeCondition<float> { }

	[Serializable]
	public class IntRangeCondition : RangeCondition<int> { }

	[Serializable]
	public class LongRangeCondition : RangeCondition<long> { }
}

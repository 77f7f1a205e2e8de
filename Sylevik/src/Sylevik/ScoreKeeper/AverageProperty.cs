/*
 * Keeps a running mean of every value that another property reports through its onChange event.
 * Each constructor subscribes the update method matching the monitored property's type. Each
 * update folds one sample into Value using sampleCount and then increments the count. The float
 * and double variants differ only in numeric type and in the source overloads they accept. Each
 * forwards FireOnChange and FireOnWillChange to its own events.
 */
using UnityEngine;
using System;

namespace Sylevik.ScoreKeeper
{
	public abstract class AverageProperty<T> : PropertyBase<T> where T : System.IComparable
	{
		/// <summary>
		/// Number of samples already folded into Value; the next update weights the old mean by it.
		/// </summary>
		protected int sampleCount = 0;

		/// <summary>
		/// Clearing the count makes the next sample the whole mean, because (Value * 0 + v) / 1 is
		/// v.
		/// </summary>
		public void Reset()
		{
			sampleCount = 0;
			Value = default(T);
		}

		protected AverageProperty (SaveData.VariantDictionary parent, Identifier<T> id) : base (parent, id)
		{
		}
	}

	public class FloatAverageProperty : AverageProperty<float>, IProperty<float>, IResettableProperty<float>
	{
		/// <summary>
		/// Starting with empty delegates lets the Fire methods invoke these events without a null
		/// check when nobody has subscribed.
		/// </summary>
		public event Action<float> onChange = delegate {};
		public event Action<float, float> onWillChange = delegate {};

		public FloatAverageProperty (IProperty<int> monitoredProperty, SaveData.VariantDictionary parent, Identifier<float> id) : base (parent, id)
		{
			monitoredProperty.onChange += UpdateAverageInt;
		}

		public FloatAverageProperty (IProperty<float> monitoredProperty, SaveData.VariantDictionary parent, Identifier<float> id) : base (parent, id)
		{
			monitoredProperty.onChange += UpdateAverageFloat;
		}

		protected void UpdateAverageInt(int val)
		{
			// This is an incremental mean. With Value 4 after 2 samples and a new sample 7, (4*2 +
			// 7)/3 gives 5 and the count becomes 3. The first sample after construction or Reset
			// replaces whatever Value held, since the old value is multiplied by zero.
			Value = (Value * sampleCount + val)/(sampleCount+1);
			sampleCount ++;
		}

		protected void UpdateAverageFloat(float val)
		{
			Value = (Value * sampleCount + val)/(sampleCount+1);
			sampleCount ++;
		}

		protected override void FireOnChange (float newValue)
		{
			onChange (newValue);
		}

		protected override void FireOnWillChange (float oldValue, float newValue)
		{
			onWillChange (oldValue, newValue);
		}

		#region IProperty implementation
		void IResettableProperty<float>.Reset ()
		{
			Reset ();
		}

		bool IProperty<float>.lockStat {
			get {
				return lockStat;
			}
			set {
				lockStat = value;
			}
		}

		SaveData.VariantDictionary IProperty<float>.Parent {
			get {
				return Parent;
			}
		}
		#endregion
	}

	public class DoubleAverageProperty : AverageProperty<double>, IProperty<double>, IResettableProperty<double>
	{
		public event Action<double> onChange = delegate {};
		public event Action<double, double> onWillChange = delegate {};

		/// <summary>
		/// An int source can feed a double average; the int is widened inside the arithmetic.
		/// </summary>
		public DoubleAverageProperty (IProperty<int> monitoredProperty, SaveData.VariantDictionary parent, Identifier<double> id) : base (parent, id)
		{
			monitoredProperty.onChange += UpdateAverageInt;
		}

		public DoubleAverageProperty (IProperty<float> monitoredProperty, SaveData.VariantDictionary parent, Identifier<double> id) : base (parent, id)
		{
			monitoredProperty.onChange += UpdateAverageFloat;
		}

		public DoubleAverageProperty (IProperty<double> monitoredProperty, SaveData.VariantDictionary parent, Identifier<double> id) : base (parent, id)
		{
			monitoredProperty.onChange += UpdateAverageDouble;
		}

		protected void UpdateAverageInt(int val)
		{
			Value = (Value * sampleCount + val)/(sampleCount+1);
			sampleCount ++;
		}

		protected void UpdateAverageFloat(float val)
		{
			Value = (Value * sampleCount + val)/(sampleCount+1);
			sampleCount ++;
		}

		protected void UpdateAverageDouble(double val)
		{
			Value = (Value * sampleCount + val)/(sampleCount+1);
			sampleCount ++;
		}

		protected override void FireOnChange (double newValue)
		{
			onChange (newValue);
		}

		protected override void FireOnWillChange (double oldValue, double newValue)
		{
			onWillChange (oldValue, newValue);
		}

		#region IProperty implementation
		void IResettableProperty<double>.Reset ()
		{
			Reset ();
		}

		bool IProperty<double>.lockStat {
			get {
				return lockStat;
			}
			set {
				lockStat = value;
			}
		}

		SaveData.VariantDictionary IProperty<double>.Parent {
			get {
				return Parent;
			}
		}
		#endregion
	}
}

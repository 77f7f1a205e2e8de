/*
 * Specializes the influence-stacking collective property for float, the type that
 * FloatCollectivePropertyOperation targets. Its value is the base value passed through each
 * registered influence in the order they were added. It is recomputed when the base or an
 * influence changes, or on every read when continuous update is on. All explicit
 * ICollectiveProperty and IProperty members forward to the base members with the same names, and
 * FireOnChange and FireOnWillChange forward to this class's events.
 */
using UnityEngine;
using System;

namespace Sylevik.ScoreKeeper
{
	public class FloatCollectiveProperty : CollectivePropertyBase<float>, IProperty<float>, ICollectiveProperty<float>
	{
		/// <summary>
		/// Empty delegates let the Fire overrides invoke these events when there are no
		/// subscribers.
		/// </summary>
		public event Action<float> onChange = delegate {};
		public event Action<float, float> onWillChange = delegate {};

		public FloatCollectiveProperty (SaveData.VariantDictionary parent, string id) : base (parent, new Identifier<float>(id))
		{

		}

		public FloatCollectiveProperty (SaveData.VariantDictionary parent, string id, float baseValue) : base (parent, new Identifier<float>(id), baseValue)
		{

		}

		public FloatCollectiveProperty () : base ()
		{

		}

		public FloatCollectiveProperty (float baseValue) : base (baseValue)
		{

		}


		protected override void FireOnChange (float newValue)
		{
			onChange (newValue);
		}

		protected override void FireOnWillChange (float oldValue, float newValue)
		{
			onWillChange (oldValue, newValue);
		}

		bool ICollectiveProperty<float>.IsContinuousUpdate {
			get {
				return IsContinuousUpdate;
			}
			set {
				IsContinuousUpdate = value;
			}
		}

		float ICollectiveProperty<float>.BaseValue {
			get {
				return BaseValue;
			}
			set {
				BaseValue = value;
			}
		}

		void ICollectiveProperty<float>.UpdateValue ()
		{
			UpdateValue ();
		}

		/// <summary>
		/// Reusing an id swaps that influence's filter in place, so the influence keeps its
		/// position in the order.
		/// </summary>
		PropertyInfluence<float> ICollectiveProperty<float>.ApplyInfluence (string id, PropertyInfluence<float>.FilterFunction filterFunc)
		{
			return ApplyInfluence (id, filterFunc);
		}

			PropertyInfluence<float> ICollectiveProperty<float>.UpdateInfluence (string id, PropertyInfluence<float>.FilterFunction filterFunc)
		{
			return UpdateInfluence (id, filterFunc);
		}

			void ICollectiveProperty<float>.RemoveInfluence (string id)
		{
			RemoveInfluence (id);
		}

			string ICollectiveProperty<float>.DebugString ()
		{
			return DebugString();
		}

			bool ICollectiveProperty<float>.HasInfluence (string id)
		{
			return HasInfluence (id);
		}


		#region IProperty implementation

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
}

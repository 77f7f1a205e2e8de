/*
 * Binds the influence-stacking collective base to double values and exposes it through the
 * IProperty and ICollectiveProperty interfaces. Every explicit interface member forwards to the
 * base member of the same name, so callers holding only an interface see the same influences, base
 * value and recomputation. The constructors choose where the base comes from: the value already
 * stored in the parent dictionary, a given value written into that dictionary, or, with no parent,
 * a default or given base.
 */
using UnityEngine;
using System;

namespace Sylevik.ScoreKeeper
{
	public class DoubleCollectiveProperty : CollectivePropertyBase<double>, IProperty<double>, ICollectiveProperty<double>
	{
		public event Action<double> onChange = delegate {};
		public event Action<double, double> onWillChange = delegate {};

		public DoubleCollectiveProperty (SaveData.VariantDictionary parent, string id) : base (parent, new Identifier<double>(id))
		{

		}

		/// <summary>
		/// Writes baseValue into parent under id, replacing any stored value, then uses it as the
		/// base.
		/// </summary>
		public DoubleCollectiveProperty (SaveData.VariantDictionary parent, string id, double baseValue) : base (parent, new Identifier<double>(id), baseValue)
		{

		}

		/// <summary>
		/// With no parent, the base is default(double), 0, until BaseValue is set.
		/// </summary>
		public DoubleCollectiveProperty () : base ()
		{

		}

		public DoubleCollectiveProperty (double baseValue) : base (baseValue)
		{

		}


		protected override void FireOnChange (double newValue)
		{
			onChange (newValue);
		}

		protected override void FireOnWillChange (double oldValue, double newValue)
		{
			onWillChange (oldValue, newValue);
		}

		bool ICollectiveProperty<double>.IsContinuousUpdate {
			get {
				return IsContinuousUpdate;
			}
			set {
				IsContinuousUpdate = value;
			}
		}

		double ICollectiveProperty<double>.BaseValue {
			get {
				return BaseValue;
			}
			set {
				BaseValue = value;
			}
		}

		void ICollectiveProperty<double>.UpdateValue ()
		{
			UpdateValue ();
		}

		PropertyInfluence<double> ICollectiveProperty<double>.ApplyInfluence (string id, PropertyInfluence<double>.FilterFunction filterFunc)
		{
			return ApplyInfluence (id, filterFunc);
		}

			PropertyInfluence<double> ICollectiveProperty<double>.UpdateInfluence (string id, PropertyInfluence<double>.FilterFunction filterFunc)
		{
			return UpdateInfluence (id, filterFunc);
		}

			void ICollectiveProperty<double>.RemoveInfluence (string id)
		{
			RemoveInfluence (id);
		}

			string ICollectiveProperty<double>.DebugString ()
		{
			return DebugString();
		}

			bool ICollectiveProperty<double>.HasInfluence (string id)
		{
			return HasInfluence (id);
		}


		#region IProperty implementation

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

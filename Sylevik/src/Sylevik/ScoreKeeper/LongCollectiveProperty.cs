/*
 * Specializes the collective property for long values. When IsContinuousUpdate is true, reading
 * Value first runs every influence over the base in insertion order. Otherwise the read returns
 * the mix computed at the last base or influence change. The Value setter in the base class is
 * empty, so callers change the result through BaseValue or through influences. Each explicit
 * interface member forwards to the base member of the same name.
 */
using UnityEngine;
using System;

namespace Sylevik.ScoreKeeper
{
	public class LongCollectiveProperty : CollectivePropertyBase<long>, IProperty<long>, ICollectiveProperty<long>
	{
		public event Action<long> onChange = delegate {};
		public event Action<long, long> onWillChange = delegate {};

		public LongCollectiveProperty (SaveData.VariantDictionary parent, string id) : base (parent, new Identifier<long>(id))
		{

		}

		/// <summary>
		/// Stores baseValue in parent under id before the first recomputation.
		/// </summary>
		public LongCollectiveProperty (SaveData.VariantDictionary parent, string id, long baseValue) : base (parent, new Identifier<long>(id), baseValue)
		{

		}

		public LongCollectiveProperty () : base ()
		{

		}

		public LongCollectiveProperty (long baseValue) : base (baseValue)
		{

		}


		protected override void FireOnChange (long newValue)
		{
			onChange (newValue);
		}

		protected override void FireOnWillChange (long oldValue, long newValue)
		{
			onWillChange (oldValue, newValue);
		}

		bool ICollectiveProperty<long>.IsContinuousUpdate {
			get {
				return IsContinuousUpdate;
			}
			set {
				IsContinuousUpdate = value;
			}
		}

		/// <summary>
		/// Setting BaseValue through the interface recomputes the mix at once; for example, base 10
		/// with an influence adding 5 gives Value 15.
		/// </summary>
		long ICollectiveProperty<long>.BaseValue {
			get {
				return BaseValue;
			}
			set {
				BaseValue = value;
			}
		}

		void ICollectiveProperty<long>.UpdateValue ()
		{
			UpdateValue ();
		}

		PropertyInfluence<long> ICollectiveProperty<long>.ApplyInfluence (string id, PropertyInfluence<long>.FilterFunction filterFunc)
		{
			return ApplyInfluence (id, filterFunc);
		}

			PropertyInfluence<long> ICollectiveProperty<long>.UpdateInfluence (string id, PropertyInfluence<long>.FilterFunction filterFunc)
		{
			return UpdateInfluence (id, filterFunc);
		}

			void ICollectiveProperty<long>.RemoveInfluence (string id)
		{
			RemoveInfluence (id);
		}

			string ICollectiveProperty<long>.DebugString ()
		{
			return DebugString();
		}

			bool ICollectiveProperty<long>.HasInfluence (string id)
		{
			return HasInfluence (id);
		}


		#region IProperty implementation

		bool IProperty<long>.lockStat {
			get {
				return lockStat;
			}
			set {
				lockStat = value;
			}
		}

		SaveData.VariantDictionary IProperty<long>.Parent {
			get {
				return Parent;
			}
		}
		#endregion
	}
}

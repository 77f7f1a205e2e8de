/*
 * Specializes the collective property for int, so every influence filter maps an int to an int.
 * The explicit interface members expose the base class's influence list, base value and
 * recomputation through ICollectiveProperty<int> and IProperty<int>, each by forwarding to the
 * member with the same name. The constructors mirror the other collective types: they read the
 * base from a parent dictionary, write a given base into it, or start without a parent.
 */
using UnityEngine;
using System;

namespace Sylevik.ScoreKeeper
{
	public class IntCollectiveProperty : CollectivePropertyBase<int>, IProperty<int>, ICollectiveProperty<int>
	{
		public event Action<int> onChange = delegate {};
		public event Action<int, int> onWillChange = delegate {};

		public IntCollectiveProperty (SaveData.VariantDictionary parent, string id) : base (parent, new Identifier<int>(id))
		{

		}

		/// <summary>
		/// ScoreKeeperBase calls this with 0 when no base is given, so any value stored under id is
		/// overwritten.
		/// </summary>
		public IntCollectiveProperty (SaveData.VariantDictionary parent, string id, int baseValue) : base (parent, new Identifier<int>(id), baseValue)
		{

		}

		public IntCollectiveProperty () : base ()
		{

		}

		public IntCollectiveProperty (int baseValue) : base (baseValue)
		{

		}


		protected override void FireOnChange (int newValue)
		{
			onChange (newValue);
		}

		protected override void FireOnWillChange (int oldValue, int newValue)
		{
			onWillChange (oldValue, newValue);
		}

		bool ICollectiveProperty<int>.IsContinuousUpdate {
			get {
				return IsContinuousUpdate;
			}
			set {
				IsContinuousUpdate = value;
			}
		}

		int ICollectiveProperty<int>.BaseValue {
			get {
				return BaseValue;
			}
			set {
				BaseValue = value;
			}
		}

		void ICollectiveProperty<int>.UpdateValue ()
		{
			UpdateValue ();
		}

		PropertyInfluence<int> ICollectiveProperty<int>.ApplyInfluence (string id, PropertyInfluence<int>.FilterFunction filterFunc)
		{
			return ApplyInfluence (id, filterFunc);
		}

			PropertyInfluence<int> ICollectiveProperty<int>.UpdateInfluence (string id, PropertyInfluence<int>.FilterFunction filterFunc)
		{
			return UpdateInfluence (id, filterFunc);
		}

			/// <summary>
			/// Removing an unknown id does nothing; the value is recomputed only when a matching
			/// influence is found.
			/// </summary>
			void ICollectiveProperty<int>.RemoveInfluence (string id)
		{
			RemoveInfluence (id);
		}

			string ICollectiveProperty<int>.DebugString ()
		{
			return DebugString();
		}

			bool ICollectiveProperty<int>.HasInfluence (string id)
		{
			return HasInfluence (id);
		}


		#region IProperty implementation

		bool IProperty<int>.lockStat {
			get {
				return lockStat;
			}
			set {
				lockStat = value;
			}
		}

		SaveData.VariantDictionary IProperty<int>.Parent {
			get {
				return Parent;
			}
		}
		#endregion
	}
}

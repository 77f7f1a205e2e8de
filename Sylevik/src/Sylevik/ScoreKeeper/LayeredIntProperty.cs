/*
 * Holds a list of candidate values and exposes the one at the selected Index as Value. Setting
 * Index copies that list entry into Value. Reading Value before any index has been chosen selects
 * entry 0 first. LayeredInt fixes the type to int and forwards its interface members and change
 * events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Sylevik.ScoreKeeper
{
	public abstract class LayeredPropertyBase<T> : PropertyBase<T> where T : System.IComparable
	{
		public List<T> values = new List<T> ();

		int _index = -1;

		public int Index
		{
			get {
				return _index;
			}
			set
			{
				// Out-of-range indices, including any index on an empty list, are ignored and
				// leave the previous selection in place.
				if(value >= 0 && value < values.Count)
				{
					_index = value;
					Value = values [_index];
				}
			}
		}

		public override T Value 
		{
			get {
				if(_index == -1) 
				{
					Index = 0;
				}
				return base.Value;
			}
			set {
				base.Value = value;
			}
		}

		protected LayeredPropertyBase () : base(){

		}

		public T GetValue(int index)
		{
			if(index >= 0 && index < values.Count)
				return values [index];
			else
			{
				throw new System.ArgumentException("Index out of range");
			}
		}

		public T GetValueSafe(int index)
		{
			// Clamps into the list, so index 5 on three values reads entry 2. On an empty list the
			// upper bound is -1, so GetValue throws.
			index = Mathf.Clamp (index, 0, values.Count-1);

			return GetValue (index);
		}
	}

	[Serializable]
	public class LayeredInt : LayeredPropertyBase<int>, IProperty<int>, ILayeredProperty<int>
	{
		public event Action<int> onChange = delegate {};
		public event Action<int,int> onWillChange = delegate {};

		public LayeredInt () : base()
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

		#region IProperty implementation

		bool IProperty<int>.lockStat {
			get {
				return lockStat;
			}
			set {
				lockStat = value;
			}
		}

		int ILayeredProperty<int>.Index {
			get {
				return Index;
			}
			set {
				Index = value;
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

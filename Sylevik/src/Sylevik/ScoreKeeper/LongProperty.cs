/*
 * Int64 score property. When PropertyBase sees a real change it calls FireOnWillChange, stores the
 * value, then calls FireOnChange. These overrides pass the values on to public events whose
 * initial empty handlers let them fire without a null check. The explicit IProperty members simply
 * return or set the base's lockStat and Parent.
 */
using UnityEngine;
using System;
using Sylevik.Core;

namespace Sylevik.ScoreKeeper
{
	public class LongProperty : PropertyBase<System.Int64>, IProperty<System.Int64> 
	{
		public event System.Action<System.Int64> onChange = (System.Int64 a) => {};
		public event System.Action<System.Int64, System.Int64> onWillChange = (System.Int64 a, System.Int64 b) => {};

		/// <summary>
		/// Holds the value in the property's own field.
		/// </summary>
		public LongProperty (System.Int64 initialValue) : base(initialValue) { }


		/// <summary>
		/// Reads and writes the parent dictionary's entry under id.
		/// </summary>
		public LongProperty (VariantDictionary parent, Identifier<System.Int64> id) : base (parent, id) { }

        protected override void FireOnChange(System.Int64 newValue)
        {
            onChange(newValue);
        }

        protected override void FireOnWillChange(System.Int64 oldValue, System.Int64 newValue)
        {
            onWillChange(oldValue, newValue);
        }

        #region interface implementation

        bool IProperty<Int64>.lockStat
        {
            get
            {
                return this.lockStat;
            }

            set
            {
                this.lockStat = value;
            }
        }

        VariantDictionary IProperty<Int64>.Parent
        {
            get
            {
                return this.Parent;
            }
        }

        #endregion
    }
}

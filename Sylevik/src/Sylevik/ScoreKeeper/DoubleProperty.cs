/*
 * Double-valued score property. PropertyBase decides when a value really changes and calls
 * FireOnWillChange before storing it and FireOnChange after. These overrides only forward to the
 * public events, which start with an empty handler so raising them needs no null check. The
 * explicit IProperty members pass straight through to the base's lockStat and Parent.
 */
using UnityEngine;
using System;
using Sylevik.Core;

namespace Sylevik.ScoreKeeper
{
	public class DoubleProperty : PropertyBase<System.Double>, IProperty<System.Double>
	{
		public event System.Action<System.Double> onChange = (System.Double a) => {};
		public event System.Action<System.Double, System.Double> onWillChange = (System.Double a, System.Double b) => {};

		/// <summary>
		/// The value lives in the property itself, with no dictionary behind it.
		/// </summary>
		public DoubleProperty(System.Double initialValue) : base (initialValue) {}
		
		/// <summary>
		/// Reads and writes go through the dictionary's entry under id instead.
		/// </summary>
		public DoubleProperty (VariantDictionary parent, Identifier<System.Double> id) : base(parent, id) {}

        protected override void FireOnChange(System.Double newValue)
        {
            onChange(newValue);
        }

        protected override void FireOnWillChange(System.Double oldValue, System.Double newValue)
        {
            onWillChange(oldValue, newValue);
        }

        #region interface implementation

        bool IProperty<Double>.lockStat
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

        VariantDictionary IProperty<Double>.Parent
        {
            get
            {
                return this.Parent;
            }
        }

        #endregion
    }
}

/*
 * Single-precision variant of the score property. The base class raises FireOnWillChange before a
 * new value is stored and FireOnChange after. Both overrides hand the values to public events that
 * begin with a do-nothing handler, so they can be raised without a null check. The explicit
 * interface members expose the base's lockStat and Parent unchanged.
 */
using UnityEngine;
using System;
using Sylevik.Core;

namespace Sylevik.ScoreKeeper
{
	public class FloatProperty : PropertyBase<System.Single>, IProperty<System.Single>
	{
		public event System.Action<System.Single> onChange = (System.Single a) => {};
		public event System.Action<System.Single, System.Single> onWillChange = (System.Single a, System.Single b) => {};

		/// <summary>
		/// Stores the value locally; Parent stays null.
		/// </summary>
		public FloatProperty(System.Single initialValue) : base (initialValue) {}

		/// <summary>
		/// Backed by the dictionary entry under id, so the value is read from and written to
		/// parent.
		/// </summary>
		public FloatProperty (VariantDictionary parent, Identifier<System.Single> id) : base(parent, id) { }

        protected override void FireOnChange(System.Single newValue)
        {
            onChange(newValue);
        }

        protected override void FireOnWillChange(System.Single oldValue, System.Single newValue)
        {
            onWillChange(oldValue, newValue);
        }

        #region interface implementation

        bool IProperty<Single>.lockStat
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

        VariantDictionary IProperty<Single>.Parent
        {
            get
            {
                return this.Parent;
            }
        }

        #endregion
    }
}

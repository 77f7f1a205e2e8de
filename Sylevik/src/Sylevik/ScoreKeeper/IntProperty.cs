/*
 * Int32 score property, the type the ScoreKeeper objectives read most directly. PropertyBase only
 * calls the two hooks when the value actually differs, with the will-change hook first and the
 * change hook after the store. Here the hooks forward to events seeded with empty handlers, which
 * keeps raising them free of null checks. lockStat and Parent are exposed through IProperty as
 * pass-throughs.
 */
using UnityEngine;
using System;
using Sylevik.Core;

namespace Sylevik.ScoreKeeper
{
	public class IntProperty : PropertyBase<System.Int32>, IProperty<System.Int32> 
	{
		public event System.Action<System.Int32> onChange = (System.Int32 a) => {};
		public event System.Action<System.Int32, System.Int32> onWillChange = (System.Int32 a, System.Int32 b) => {};

		/// <summary>
		/// Local storage, no parent dictionary.
		/// </summary>
		public IntProperty(int initialValue) : base(initialValue) { }

		/// <summary>
		/// Value kept in the parent dictionary under id.
		/// </summary>
		public IntProperty(VariantDictionary parent, Identifier<System.Int32> id) : base(parent, id) { }

        

        protected override void FireOnChange(System.Int32 newValue)
        {
            onChange(newValue);
        }

        protected override void FireOnWillChange(System.Int32 oldValue, System.Int32 newValue)
        {
            onWillChange(oldValue, newValue);
        }

        #region interface implementation

        bool IProperty<Int32>.lockStat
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

        VariantDictionary IProperty<Int32>.Parent
        {
            get
            {
                return this.Parent;
            }
        }

        #endregion

    }
}

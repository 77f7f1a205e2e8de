/*
 * String-valued score property. PropertyBase raises FireOnWillChange before a changed value is
 * stored and FireOnChange after it, and these overrides relay both to public events that start
 * with an empty handler. Setting null over a non-null string counts as a change, since
 * CompareTo(null) is non-zero. lockStat and Parent are passed through for IProperty.
 */
using UnityEngine;
using Sylevik.Core;

namespace Sylevik.ScoreKeeper
{
	public class StringProperty : PropertyBase<System.String>, IProperty<System.String> 
	{
		public event System.Action<System.String> onChange = (System.String a) => {};
		public event System.Action<System.String, System.String> onWillChange = (System.String a, System.String b) => {};

		/// <summary>
		/// Keeps the string in the property's own field.
		/// </summary>
		public StringProperty(System.String initialValue) : base(initialValue) {}

		/// <summary>
		/// Uses the dictionary entry under id for storage.
		/// </summary>
		public StringProperty (VariantDictionary parent, Identifier<System.String> id) : base (parent, id) {}

        protected override void FireOnChange(System.String newValue)
        {
            onChange(newValue);
        }

        protected override void FireOnWillChange(System.String oldValue, System.String newValue)
        {
            onWillChange(oldValue, newValue);
        }

        #region interface implementation

        bool IProperty<string>.lockStat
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

        VariantDictionary IProperty<string>.Parent
        {
            get
            {
                return this.Parent;
            }
        }

        #endregion
    }
}

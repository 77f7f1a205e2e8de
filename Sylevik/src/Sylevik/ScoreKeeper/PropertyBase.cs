/*
 * Holds a comparable value either in its own field or in an entry of a VariantDictionary,
 * depending on which constructor built it. Setting Value does nothing while lockStat is true.
 * Otherwise SetValue compares the old value with the new one and, only when they differ, raises
 * the will-change hook, stores the value, then raises the change hook. Subclasses supply the two
 * hooks.
 */
using UnityEngine;
using Sylevik.Core;

namespace Sylevik.ScoreKeeper
{
	public abstract class PropertyBase<T> 
        where T : System.IComparable
    {
        private Identifier<T> id;

        protected VariantDictionary parent;

		private T _value;
	
		private bool _lockStat;

		/// <summary>
		/// Dictionary-backed: GetValue and SetValue use parent under id, and _value stays unused.
		/// </summary>
		public PropertyBase(VariantDictionary parent, Identifier<T> id) : this()
		{
			this.parent = parent;
			this.id = id;
		}

		/// <summary>
		/// With no parent, reads and writes use _value, and id stays at its default.
		/// </summary>
		public PropertyBase(T initialValue) : this()
		{
			_value = initialValue;
		}

		public PropertyBase() { }

        public Identifier<T> ID { get { return this.id; } }

        public VariantDictionary Parent { get { return this.parent; } }

        public virtual T Value
        {
            get
            {
                return GetValue();
            }
            set
            {
                if (!lockStat)
                {
                    // The old value is read through the getter, so a dictionary-backed property
                    // compares against what the dictionary holds now.
                    SetValue(this.Value, value);
                }
            }
        }

        public bool lockStat
        {
            get
            {
                return _lockStat;
            }
            set
            {
                _lockStat = value;
            }
        }

        protected abstract void FireOnWillChange(T oldValue, T newValue);
        protected abstract void FireOnChange( T newValue);


        protected virtual T GetValue()
        {
            return this.parent != null ? this.parent.Get<T>(id) : _value;
        }

        protected virtual void SetValue(T oldValue, T newValue)
        {
            
            // Setting an equal value fires nothing. A null old value (a string not yet set) takes
            // any other value.
            if(oldValue == null ? newValue != null : oldValue.CompareTo(newValue) != 0)
            {
                // Listeners to the will-change hook still see the old value in storage; the change
                // hook runs only after the store.
                FireOnWillChange(oldValue, newValue);

                if (this.parent != null)
                {
                    this.parent.Set<T>(id, newValue);
                }
                else
                {
                    _value = newValue;
                }

                FireOnChange(newValue);
            }

        }
    }
}

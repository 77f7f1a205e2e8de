/*
 * Keeps the smallest value a monitored property reports. The constructor subscribes ChangeHandler
 * to the property's onChange, and ChangeHandler sends each value through Value. The SetValue
 * override then stores only a strictly smaller value.
 */
using System;

namespace Sylevik.ScoreKeeper
{
    public abstract class MinValuePropertyBase<T> : PropertyBase<T> where T : IComparable
    {
        protected bool hasBeenAssigned = false;

        protected MinValuePropertyBase(IProperty<T> monitoredProperty, VariantDictionary parent, Identifier<T> id) : base(parent, id)
        {
            monitoredProperty.onChange += ChangeHandler;
        }

        public void ChangeHandler(T val)
        {
            this.Value = val;
        }

        protected override void SetValue(T oldValue, T newValue)
        {
            // The first value always passes, so the initial default sets no ceiling. For 12, 18,
            // 70, 1, 8 the result is 1.
            if(hasBeenAssigned == false || oldValue.CompareTo(newValue) > 0)
            {
                base.SetValue(oldValue, newValue);
                hasBeenAssigned = true;
            }
        }
    }
}

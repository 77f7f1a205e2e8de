/*
 * Keeps the largest value a monitored property reports. The constructor subscribes ChangeHandler
 * to the property's onChange, and ChangeHandler sends each value through Value. The SetValue
 * override then stores only a strictly greater value.
 */
using System;

namespace Sylevik.ScoreKeeper
{
    public abstract class MaxValuePropertyBase<T> : PropertyBase<T> where T : IComparable
    {
        protected bool hasBeenAssigned = false;

        protected MaxValuePropertyBase(IProperty<T> monitoredProperty, VariantDictionary parent, Identifier<T> id) : base(parent, id)
        {
            monitoredProperty.onChange += ChangeHandler;
        }

        public void ChangeHandler(T val)
        {
            this.Value = val;
        }

        protected override void SetValue(T oldValue, T newValue)
        {
            // The first value always passes, so the initial default sets no floor. For 12, 18, 70,
            // 1, 8 the result is 70.
            if (hasBeenAssigned == false || newValue.CompareTo(oldValue) > 0)
            {
                base.SetValue(oldValue, newValue);
                hasBeenAssigned = true;
            }
        }
    }
}

/*
 * Tracks the smallest float reported by a monitored property and exposes it as an
 * IProperty<float>. The min-value base class does the subscribing and filtering. This class turns
 * the base's fire hooks into public onChange and onWillChange events and forwards the explicit
 * lockStat and Parent members to the base.
 */
using System;

namespace Sylevik.ScoreKeeper
{
    public class FloatMinValueProperty : MinValuePropertyBase<float>, IProperty<float>
    {
        /// <summary>
        /// Both events start with an empty delegate, so raising them needs no null check while
        /// nobody has subscribed.
        /// </summary>
        public event Action<float> onChange                 = delegate(float a) { };
        public event Action<float, float> onWillChange      = delegate(float a, float b) { };

        public FloatMinValueProperty(IProperty<float> monitoredProperty, VariantDictionary parent, Identifier<float> id) : base(monitoredProperty, parent, id)
        {
        }

        protected override void FireOnChange(float newValue)
        {
            onChange(newValue);
        }

        protected override void FireOnWillChange(float oldValue, float newValue)
        {
            onWillChange(oldValue, newValue);
        }

        bool IProperty<float>.lockStat { get { return base.lockStat; } set { base.lockStat = value; } }

        VariantDictionary IProperty<float>.Parent { get { return base.Parent; } }
    }
}

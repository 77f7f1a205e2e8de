/*
 * Tracks the smallest double reported by a monitored property and exposes it as an
 * IProperty<double>. The min-value base class does the subscribing and filtering. This class turns
 * the base's fire hooks into public onChange and onWillChange events and forwards the explicit
 * lockStat and Parent members to the base.
 */
using System;

namespace Sylevik.ScoreKeeper
{
    public class DoubleMinValueProperty : MinValuePropertyBase<double>, IProperty<double>
    {
        /// <summary>
        /// Both events start with an empty delegate, so raising them needs no null check while
        /// nobody has subscribed.
        /// </summary>
        public event Action<double> onChange                = delegate(double a) { };
        public event Action<double, double> onWillChange    = delegate(double a, double b) { };

        public DoubleMinValueProperty(IProperty<double> monitoredProperty, VariantDictionary parent, Identifier<double> id) : base(monitoredProperty, parent, id)
        {
        }

        protected override void FireOnChange(double newValue)
        {
            onChange(newValue);
        }

        protected override void FireOnWillChange(double oldValue, double newValue)
        {
            onWillChange(oldValue, newValue);
        }

        bool IProperty<double>.lockStat { get { return base.lockStat; } set { base.lockStat = value; } }

        VariantDictionary IProperty<double>.Parent { get { return base.Parent; } }
    }
}

/*
 * Tracks the smallest int reported by a monitored property and exposes it as an IProperty<int>.
 * The min-value base class does the subscribing and filtering. This class turns the base's fire
 * hooks into public onChange and onWillChange events and forwards the explicit lockStat and Parent
 * members to the base.
 */
using System;

namespace Sylevik.ScoreKeeper
{
	public class IntMinValueProperty : MinValuePropertyBase<int>, IProperty<int>
    {
        /// <summary>
        /// Both events start with an empty delegate, so raising them needs no null check while
        /// nobody has subscribed.
        /// </summary>
        public event Action<int> onChange                   = delegate(int a) { };
        public event Action<int, int> onWillChange          = delegate(int a, int b) { };

        public IntMinValueProperty(IProperty<int> monitoredProperty, VariantDictionary parent, Identifier<int> id) : base(monitoredProperty, parent, id)
        {
        }

        protected override void FireOnChange(int newValue)
        {
            onChange(newValue);
        }

        protected override void FireOnWillChange(int oldValue, int newValue)
        {
            onWillChange(oldValue, newValue);
        }

        bool IProperty<int>.lockStat { get { return base.lockStat; } set { base.lockStat = value; } }

        VariantDictionary IProperty<int>.Parent { get { return base.Parent; } }
    }
}

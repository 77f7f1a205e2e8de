/*
 * Tracks the largest long reported by a monitored property and exposes it as an IProperty<long>.
 * The max-value base class does the subscribing and filtering. This class turns the base's fire
 * hooks into public onChange and onWillChange events and forwards the explicit lockStat and Parent
 * members to the base.
 */
using System;

namespace Sylevik.ScoreKeeper
{
    public class LongMaxValueProperty : MaxValuePropertyBase<long>, IProperty<long>
    {
        /// <summary>
        /// Both events start with an empty delegate, so raising them needs no null check.
        /// </summary>
        public event Action<long> onChange = delegate (long a) { };
        public event Action<long, long> onWillChange = delegate (long a, long b) { };

        public LongMaxValueProperty(IProperty<long> monitoredProperty, VariantDictionary parent, Identifier<long> id) : base(monitoredProperty, parent, id)
        {
        }

        protected override void FireOnChange(long newValue)
        {
            onChange(newValue);
        }

        protected override void FireOnWillChange(long oldValue, long newValue)
        {
            onWillChange(oldValue, newValue);
        }

        bool IProperty<long>.lockStat { get { return base.lockStat; } set { base.lockStat = value; } }

        VariantDictionary IProperty<long>.Parent { get { return base.Parent; } }
    }
}

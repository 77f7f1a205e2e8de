/*
 * A serializable long property built on LayeredPropertyBase. It raises its own onChange and
 * onWillChange events from the base's fire hooks. It forwards the explicit ILayeredProperty Index
 * member and the IProperty lockStat and Parent members to the base.
 */
using System;

namespace Sylevik.ScoreKeeper
{
    [System.Serializable]
    public class LayeredLong : LayeredPropertyBase<long>, IProperty<long>, ILayeredProperty<long>
    {
        /// <summary>
        /// Both events start with an empty delegate, so raising them needs no null check while
        /// nobody subscribes.
        /// </summary>
        public event Action<long> onChange = delegate (long a) { };
        public event Action<long, long> onWillChange = delegate (long a, long b) { };

        public LayeredLong() : base()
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

        int ILayeredProperty<long>.Index { get { return base.Index; } set { base.Index = value; } }

        bool IProperty<long>.lockStat { get { return base.lockStat; } set { base.lockStat = value; } }

        SaveData.VariantDictionary IProperty<long>.Parent { get { return base.Parent; } }
    }
}

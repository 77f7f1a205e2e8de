/*
 * A serializable double property built on LayeredPropertyBase. It raises its own onChange and
 * onWillChange events from the base's fire hooks. It forwards the explicit ILayeredProperty Index
 * member and the IProperty lockStat and Parent members to the base.
 */
using System;

namespace Sylevik.ScoreKeeper
{
    [System.Serializable]
    public class LayeredDouble : LayeredPropertyBase<double>, IProperty<double>, ILayeredProperty<double>
    {
        /// <summary>
        /// Both events start with an empty delegate, so raising them needs no null check while
        /// nobody has subscribed.
        /// </summary>
        public event Action<double> onChange = delegate (double a) { };
        public event Action<double, double> onWillChange = delegate (double a, double b) { };

        public LayeredDouble() : base()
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

        int ILayeredProperty<double>.Index { get { return base.Index; } set { base.Index = value; } }

        bool IProperty<double>.lockStat { get { return base.lockStat; } set { base.lockStat = value; } }

        SaveData.VariantDictionary IProperty<double>.Parent { get { return base.Parent; } }
    }
}

/*
 * A serializable float property built on LayeredPropertyBase. It raises its own onChange and
 * onWillChange events from the base's fire hooks. It forwards the explicit ILayeredProperty Index
 * member and the IProperty lockStat and Parent members to the base.
 */
using System;

namespace Sylevik.ScoreKeeper
{
    [System.Serializable]
    public class LayeredFloat : LayeredPropertyBase<float>, IProperty<float>, ILayeredProperty<float>
    {
        /// <summary>
        /// Both events start with an empty delegate, so raising them needs no null check while
        /// nobody has subscribed.
        /// </summary>
        public event Action<float>              onChange     = delegate(float a) { };
        public event Action<float, float>       onWillChange = delegate(float a, float b) { };

        public LayeredFloat() : base()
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

        int ILayeredProperty<float>.Index { get { return base.Index; } set { base.Index = value; } }

        bool IProperty<float>.lockStat { get { return base.lockStat; } set { base.lockStat = value; } }

        SaveData.VariantDictionary IProperty<float>.Parent { get { return base.Parent; } }
    }
}

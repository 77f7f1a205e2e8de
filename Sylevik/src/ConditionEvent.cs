/*
 * Pairs a condition with a callback and invokes the callback, with the condition and value,
 * whenever Update receives a value that passes the condition's Check. Equality and hashing depend
 * on both the condition and the delegate, so two instances built from equal conditions and equal
 * delegates compare equal and hash alike.
 */
using System;
using Sylevik.Core;

public class ConditionEvent<T> where T : IComparable
{
    public delegate void OnConditionMet(ICondition<T> condition, T value);

    ICondition<T>       condition;
    OnConditionMet      onConditionMet;

    public ConditionEvent(ICondition<T> condition, OnConditionMet evt)
    {
        this.condition      = condition;
        this.onConditionMet = evt;
    }

    public override bool Equals(object obj)
    {
        if(obj == null || this.GetType() != obj.GetType())
        {
            return false;
        }

        ConditionEvent<T> evt   = (ConditionEvent<T>)obj;
        bool conditionEquals    = condition.Equals(evt.condition);
        bool delegateEquals     = onConditionMet.Equals(evt.onConditionMet);
        return conditionEquals && delegateEquals;
    }

    public override int GetHashCode()
    {
        int conditionCode   = condition.GetHashCode();
        int delegateCode    = onConditionMet.GetHashCode();
        return conditionCode * delegateCode;
    }

    /// <summary>
    /// Nothing happens when Check returns false, so this can be called with every new value.
    /// </summary>
    public void Update(T value)
    {
        if(condition.Check(value))
        {
            onConditionMet(condition, value);
        }
    }
}

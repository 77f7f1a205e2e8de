using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using Sylevik.Core;

namespace Sylevik.ScoreKeeper 
{
	[System.Serializable]
	public class ObjectiveDefinition 
	{
		public ValueType type;
		public string propertyName;

		public string conditionType;
		public string targetValueA;
		public string targetValueB;

		public List<ObjectiveDefinition> subObjectives;
		public ObjectiveGroup.Mode groupMode;

		public float completionWeight = 1f;

		/// <summary>
		/// A condition name is parsed first as ConditionType and then as RangeConditionType. An
		/// unknown name leaves the condition null.
		/// </summary>
		private IObjective BuildInternal<ValType>(ValType a, ValType b) where ValType : IComparable
		{
			ICondition<ValType> condition = null;

			ConditionType condType;
			RangeConditionType rangeCondType;

			if (Util.TryParse<ConditionType>(conditionType, out condType))
			{
				condition = new Condition<ValType>(condType, a);
			}
			else if(Util.TryParse<RangeConditionType>(conditionType, out rangeCondType))
			{
				condition = new RangeCondition<ValType>(rangeCondType, a, b);
			}

			return new Objective<ValType>(condition, this.propertyName, this.completionWeight);
		}

		private IObjective BuildObjectiveGroup()
		{
			List<IObjective> subObjs = new List<IObjective>();
			for (int i = 0; i < subObjectives.Count; i++)
			{
				subObjs.Add(subObjectives[i].Build());
			}

			return new ObjectiveGroup(this.groupMode, subObjs, this.completionWeight);
		}

		public IObjective Build()
		{
			// A missing second target copies the first, so single-value conditions can leave B
			// empty. This writes back into the definition.
			if (string.IsNullOrEmpty(targetValueB))
			{
				targetValueB = targetValueA;
			}

			switch(type)
			{
				case ValueType.None:
					// None builds no objective, so a caller gets null in its objective list.
					return null;

				case ValueType.Int:
					// Parse throws on empty or malformed targets. Float and double targets are read
					// with a decimal point, whatever the current culture.
					return BuildInternal<System.Int32>(Int32.Parse(targetValueA), Int32.Parse(targetValueB));

				case ValueType.Long:
					return BuildInternal<System.Int64>(Int64.Parse(targetValueA), Int64.Parse(targetValueB));

				case ValueType.Float:
					return BuildInternal<System.Single>(Single.Parse(targetValueA, CultureInfo.InvariantCulture), Single.Parse(targetValueB, CultureInfo.InvariantCulture));

				case ValueType.Double:
					return BuildInternal<System.Double>(Double.Parse(targetValueA, CultureInfo.InvariantCulture), Double.Parse(targetValueB, CultureInfo.InvariantCulture));

				case ValueType.Bool:
					return BuildInternal<System.Boolean>(Boolean.Parse(targetValueA), Boolean.Parse(targetValueB));

				case ValueType.ObjectiveGroup:
					return BuildObjectiveGroup();

				default:
					// Any other type is compared as a string.
					return BuildInternal<System.String>(targetValueA, targetValueB);
			}
		}
	}


	public partial class Objective<ValType> : IObjective 
        where ValType : IComparable

	{
		bool completed = false;

		private float completionWeight = 1f;
		public float CompletionWeight { get { return completionWeight; } }

		public event OnObjectiveCompleted onCompleted = (IObjective a) => {};

		public Core.ICondition<ValType> condition;
		public string propertyName;

		//Only used when listening
		private string dataName;
		private Identifier<ValType> identifier;

		public Objective(Core.ICondition<ValType> condition, string propertyName, float completionWeight) 
		{
			this.condition = condition;
			this.propertyName = propertyName;

			this.completionWeight = completionWeight;

			UpdateIdentifier();
		}

		private void UpdateIdentifier() 
		{
			//If the propertyName indicates a deeper set than just a value directly in score keeper
			if (propertyName.Contains("."))
			{
				//determine the data
				string[] names = propertyName.Split(new char[]{'.'});
				// For "a.b", the part before the dot picks the data set and the next part the key.
				// Anything after a second dot is ignored.
				this.dataName = names[0];
				//get the name of the property in the dictionary
				identifier = new Identifier<ValType>(names[1]);
			}
			else
			{
				dataName = null;
				identifier = new Identifier<ValType>(propertyName);
			}
		}
		
		public void Listen(ScoreKeeperBase scoreKeeper) 
		{
			IProperty<ValType> prop = scoreKeeper.GetProperty<ValType>(propertyName);
			prop.onChange += ChangeHandler;
		}

		public void StopListening(ScoreKeeperBase scoreKeeper) 
		{
			IProperty<ValType> prop = scoreKeeper.GetProperty<ValType>(propertyName);
			prop.onChange -= ChangeHandler;
		}

		/// <summary>
		/// onCompleted fires whenever the check result differs from completed. completed is never
		/// set, so every passing value fires it.
		/// </summary>
		private void ChangeHandler(ValType value) 
		{
			bool check = condition.Check(value);
			if (check != completed) {
				onCompleted(this);
			}
		}

		public bool Check () 
		{
			return Check(null);
		}

		public bool Check(VariantDictionary dictionary)
		{
			//Try to get the Variant Dictionary from the scorekeeper
			if (dictionary == null && propertyName.Contains("."))
			{
				// Dotted names resolve their own data set when no dictionary is given.
				dictionary = ScoreKeeperBase.GetData(dataName);
			}
			// With no data set to read (an undotted name, or a set not registered) the objective
			// is not met.
			if (dictionary == null) return false;

			ValType val = dictionary.Get<ValType>(identifier);
			return condition.Check(val);
		}

		private bool IsNumericType()
		{
			// Long is not counted as numeric, so long objectives report only 0 or 1.
			return typeof(ValType).Equals(typeof(System.Single)) ||
					typeof(ValType).Equals(typeof(System.Int32)) ||
					typeof(ValType).Equals(typeof(System.Double));
		}

		public float GetPercentComplete(VariantDictionary dictionary) 
		{
			//Try to get the Variant Dictionary from the scorekeeper
			if (dictionary == null && propertyName.Contains("."))
			{
				dictionary = ScoreKeeperBase.GetData(dataName);
			}
			if (dictionary == null) return 0f;

			ValType val = dictionary.Get<ValType>(identifier);

			Sylevik.Core.Condition<ValType> condition = this.condition as Sylevik.Core.Condition<ValType>;
			if (condition != null && IsNumericType()) 
			{
				//Perform percent check on numeric values
				switch (condition.type)
				{
					case Sylevik.Core.ConditionType.Equal:
					case Sylevik.Core.ConditionType.GreaterThanOrEqual:
						// Progress is value divided by target, clamped to 0..1. A value of 30
						// against a target of 120 gives 0.25. A target of 0 gives infinity or NaN
						// before the clamp.
						return Mathf.Clamp01(Convert.ToSingle(val) / Convert.ToSingle(condition.target) );
				}
			}

			return Check(dictionary) ? 1f : 0f;
		}
	}
}

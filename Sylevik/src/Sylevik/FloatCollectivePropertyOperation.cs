/*
 * Turns a serialized operation type and operand into an influence on a float collective property,
 * registered under name so Remove can drop it later. Apply picks one lambda per type. Each lambda
 * reads this.val when the property recomputes, not when Apply runs, so a later change to val takes
 * effect at the next recomputation.
 */
using UnityEngine;
using Sylevik.ScoreKeeper;

namespace Sylevik
{
	[System.Serializable]
	public class FloatCollectivePropertyOperation
	{
		public enum Type
		{
			Replace,
			Multiply,
			Add,
			Subtract,
			Min,
			Max
		}

		public Type type;
		public float val;
		/// <summary>
		/// Operations that keep this default name overwrite each other's influence on the same
		/// property, because influences are keyed by id.
		/// </summary>
		public string name = "FloatInfluence";

		public FloatCollectivePropertyOperation()
		{

		}

		public void Apply(ICollectiveProperty<float> prop)
		{
			switch (type) 
			{
			case Type.Replace:
				prop.ApplyInfluence (name,(float val)=>
				                             {
					return this.val;
						  });
				break;
			case Type.Multiply:
				prop.ApplyInfluence (name,(float val)=>
				                             {
					return val*this.val;
						  });
				break;
			case Type.Add:
				prop.ApplyInfluence (name,(float val)=>
				                             {
					return val+this.val;
						  });
				break;
			case Type.Subtract:
				prop.ApplyInfluence (name,(float val)=>
				                             {
					return val-this.val;
						  });
				break;
			case Type.Min:
				prop.ApplyInfluence (name,(float val)=>
				                             {
					return Mathf.Min(val,this.val);
						  });
				break;
			case Type.Max:
				prop.ApplyInfluence (name,(float val)=>
				                             {
					return Mathf.Max(val,this.val);
						  });
				break;
			}
		}

		public void Remove(ICollectiveProperty<float> prop)
		{
			prop.RemoveInfluence (name);
		}
	}
}

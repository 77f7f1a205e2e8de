/*
 * Owns one VariantDictionary per keeper and a name-keyed map of property objects built over it,
 * plus a static registry of dictionaries shared by name. Each Create method rejects a name already
 * in the map by logging an error and returning null. Otherwise it builds the property, records it
 * under that name and returns it. The min, max and average properties take a source property and
 * are given the source's Parent dictionary. GetProperty later returns a recorded property by name,
 * cast to the requested interface.
 */
using UnityEngine;
using System.Collections.Generic;
using Sylevik.ScoreKeeper;
using Sylevik.SaveData;


namespace Sylevik.ScoreKeeper
{
    public class ScoreKeeperBase
    {
		/// <summary>
		/// Per-instance store handed to every plain and collective property this keeper creates.
		/// </summary>
		VariantDictionary data = new VariantDictionary ();

		/// <summary>
		/// Static, so one registration is seen by every keeper instance.
		/// </summary>
		public static Dictionary<string, VariantDictionary> _data = new Dictionary<string, VariantDictionary>();

		public static void RegisterData(string name, VariantDictionary data)
		{
			// Indexer assignment replaces any dictionary already registered under name instead of
			// throwing.
			_data[name] = data;
		}

		public static void UnregisterData(string name)
		{
			// Unknown names are ignored.
			if(_data.ContainsKey(name))
			{
				_data.Remove(name);
			}
		}

		public static VariantDictionary GetData(string name)
		{
			if(_data.ContainsKey(name))
				return _data[name];
			// Null signals an unregistered name, so callers must check for it.
			return null;
		}

		public VariantDictionary Data {
			get {
				return data;
			}
		}

		/// <summary>
		/// Values are typed as object because the map mixes IProperty&lt;T&gt; of several T. The
		/// name is the only key, so an int property and a float property cannot share a name.
		/// </summary>
		protected Dictionary<string, object> propertyMap = new Dictionary<string, object>();

		public IProperty<T> GetProperty<T>(string propertyName) where T: System.IComparable
		{
			object prop;
			if(propertyMap.TryGetValue(propertyName, out prop))
			{
				// The cast throws InvalidCastException when the stored object does not implement
				// IProperty<T> for the requested T. An unknown name returns null instead.
				return (IProperty<T>)prop;
			}
			return null;
		}

		protected IProperty<int> CreateIntProperty(string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				// Duplicate names are refused rather than replaced, so the first property under a
				// name keeps the map entry. The same check guards every Create method below.
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			IProperty<int> prop = new IntProperty(Data, new Identifier<int> (name));
			propertyMap[name] = prop;

			return prop;
		}

		protected IProperty<float> CreateFloatProperty(string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			IProperty<float> prop = new FloatProperty(Data, new Identifier<float> (name));
			propertyMap[name] = prop;

			return prop; }


		protected IProperty<long> CreateLongProperty(string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			IProperty<long> prop = new LongProperty(Data, new Identifier<long> (name));
			propertyMap[name] = prop;

			return prop;
		}

		protected IProperty<double> CreateDoubleProperty(string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			IProperty<double> prop = new DoubleProperty(Data, new Identifier<double> (name));
			propertyMap[name] = prop;

			return prop;
		}

		protected IProperty<string> CreateStringProperty(string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			IProperty<string> prop = new StringProperty(Data, new Identifier<string> (name));
			propertyMap[name] = prop;

			return prop;
		}

		protected IProperty<int> CreateMinValueProperty(IProperty<int> property, string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			// The min property receives the source's Parent rather than this keeper's Data, so a
			// source created elsewhere brings its own dictionary.
			IProperty<int> prop = new IntMinValueProperty (property, property.Parent, new Identifier<int> (name));
			propertyMap[name] = prop;

			return prop;
		}

		protected IProperty<float> CreateMinValueProperty(IProperty<float> property, string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			IProperty<float> prop = new FloatMinValueProperty (property, property.Parent, new Identifier<float> (name));
			propertyMap[name] = prop;

			return prop;
		}

		protected IProperty<long> CreateMinValueProperty(IProperty<long> property, string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			IProperty<long> prop = new LongMinValueProperty (property, property.Parent, new Identifier<long> (name));
			propertyMap[name] = prop;

			return prop;
		}

		protected IProperty<double> CreateMinValueProperty(IProperty<double> property, string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			IProperty<double> prop = new DoubleMinValueProperty (property, property.Parent, new Identifier<double> (name));
			propertyMap[name] = prop;

			return prop;
		}

		protected IProperty<int> CreateMaxValueProperty(IProperty<int> property, string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			// As with the min variants, the source and its Parent are passed through unchanged.
			IProperty<int> prop = new IntMaxValueProperty (property, property.Parent, new Identifier<int> (name));
			propertyMap[name] = prop;

			return prop;
		}

		protected IProperty<float> CreateMaxValueProperty(IProperty<float> property, string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			IProperty<float> prop = new FloatMaxValueProperty (property, property.Parent, new Identifier<float> (name));
			propertyMap[name] = prop;

			return prop;
		}

		protected IProperty<long> CreateMaxValueProperty(IProperty<long> property, string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			IProperty<long> prop = new LongMaxValueProperty (property, property.Parent, new Identifier<long> (name));
			propertyMap[name] = prop;

			return prop;
		}

		protected IProperty<double> CreateMaxValueProperty(IProperty<double> property, string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			IProperty<double> prop = new DoubleMaxValueProperty (property, property.Parent, new Identifier<double> (name));
			propertyMap[name] = prop;

			return prop;
		}

		protected IResettableProperty<float> CreateAverageProperty(IProperty<float> property, string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			// The average subscribes to the source's onChange in its constructor, so only changes
			// made after this call are averaged.
			IResettableProperty<float> prop = new FloatAverageProperty (property, property.Parent, new Identifier<float> (name));
			propertyMap[name] = prop;

			return prop;
		}

		protected IResettableProperty<float> CreateAverageProperty(IProperty<int> property, string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			// An int source still yields a float average; each int sample is folded into the float
			// mean.
			IResettableProperty<float> prop = new FloatAverageProperty (property, property.Parent, new Identifier<float> (name));
			propertyMap[name] = prop;

			return prop;
		}

		protected IResettableProperty<double> CreateAverageProperty(IProperty<double> property, string name)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			// Only a double source is accepted here, although DoubleAverageProperty also has int
			// and float constructors.
			IResettableProperty<double> prop = new DoubleAverageProperty (property, property.Parent, new Identifier<double> (name));
			propertyMap[name] = prop;

			return prop;
		}


		protected IntCollectiveProperty CreateIntCollectiveProperty(string name)
		{
			// Defaults the base to 0, which then overwrites any value already stored under name in
			// Data.
			return CreateIntCollectiveProperty(name, 0);
		}

		protected IntCollectiveProperty CreateIntCollectiveProperty(string name, int baseValue)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			// This constructor writes baseValue into Data under name before the first
			// recomputation, so a previously saved value under that name is replaced.
			ICollectiveProperty<int> prop = new IntCollectiveProperty (Data, name, baseValue);
			propertyMap[name] = prop;

			// The cast back to the concrete type cannot fail, since prop was built as an
			// IntCollectiveProperty just above.
			return (IntCollectiveProperty) prop;
		}

		protected LongCollectiveProperty CreateLongCollectiveProperty(string name)
		{
			return CreateLongCollectiveProperty(name, 0);
		}

		protected LongCollectiveProperty CreateLongCollectiveProperty(string name, long baseValue)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			ICollectiveProperty<long> prop = new LongCollectiveProperty (Data, name, baseValue);
			propertyMap[name] = prop;

			return (LongCollectiveProperty) prop;
		}

		protected FloatCollectiveProperty CreateFloatCollectiveProperty(string name)
		{
			// Uses a 0.0f base, with the same overwrite of stored data as the int variant.
			return CreateFloatCollectiveProperty(name, 0.0f);
		}

		protected FloatCollectiveProperty CreateFloatCollectiveProperty(string name, float baseValue)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			ICollectiveProperty<float> prop = new FloatCollectiveProperty (Data, name, baseValue);
			propertyMap[name] = prop;

			return (FloatCollectiveProperty) prop;
		}

		protected DoubleCollectiveProperty CreateDoubleCollectiveProperty(string name)
		{
			// Same pattern, with a 0.0 base.
			return CreateDoubleCollectiveProperty(name, 0.0);
		}

		protected DoubleCollectiveProperty CreateDoubleCollectiveProperty(string name, double baseValue)
		{
			if(propertyMap.ContainsKey(name))
			{
				Debug.LogError("Property with identifier '"+name+"' already exists!");
				return null;
			}

			ICollectiveProperty<double> prop = new DoubleCollectiveProperty (Data, name, baseValue);
			propertyMap[name] = prop;

			// Returning the concrete type lets callers reach public members such as DebugString
			// and IsContinuousUpdate directly, without going through the interface.
			return (DoubleCollectiveProperty) prop;
		}
    }
}

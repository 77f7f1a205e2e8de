// The score keeper's files name this class without its namespace.
global using VariantDictionary = Sylevik.SaveData.VariantDictionary;

using System;
using System.Collections.Generic;
using System.Globalization;

namespace Sylevik.SaveData
{
	/// <summary>
	/// Values of mixed types, kept under the id string of their identifiers, so two identifiers
	/// with the same id reach the same value.
	/// </summary>
	public class VariantDictionary
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>
		/// The value kept under id, converted to T when it was stored as another type (e.g. an int
		/// read as a float), or the default of T when there is none; a string not held is empty, so
		/// conditions on it compare instead of failing on null.
		/// </summary>
		public T Get<T>(Identifier<T> id)
		{
			object value;
			if (!values.TryGetValue(id.id, out value) || value == null)
				return typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);
			if (value is T)
				return (T)value;
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}

		public void Set<T>(Identifier<T> id, T value)
		{
			values[id.id] = value;
		}
	}
}

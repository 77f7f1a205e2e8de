using System.Collections.Generic;
using System.Reflection;

namespace Sylevik.Core.Extensions
{
	public static class CollectionExtensions
	{
		/// <summary>
		/// A new dictionary with the left entries, overwritten and extended by the right ones.
		/// </summary>
		public static Dictionary<K, V> MergeLeft<K, V>(this Dictionary<K, V> left, Dictionary<K, V> right)
		{
			var merged = new Dictionary<K, V>(left);
			if (right != null)
				foreach (var pair in right)
					merged[pair.Key] = pair.Value;
			return merged;
		}

		/// <summary>
		/// A new list holding a copy of each element, so the copies can change without touching the originals.
		/// Listeners are not copied: each copy keeps the delegates a new element starts with.
		/// </summary>
		public static List<T> DeepClone<T>(this List<T> list) where T : class, new()
		{
			var fields = typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var copies = new List<T>(list.Count);
			foreach (T item in list)
			{
				if (item == null) { copies.Add(null); continue; }
				var copy = new T();
				foreach (var field in fields)
					if (!typeof(System.Delegate).IsAssignableFrom(field.FieldType))
						field.SetValue(copy, field.GetValue(item));
				copies.Add(copy);
			}
			return copies;
		}
	}
}

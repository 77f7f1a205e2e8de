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
		/// </summary>
		public static List<T> DeepClone<T>(this List<T> list) where T : class
		{
			var clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			var copies = new List<T>(list.Count);
			foreach (T item in list)
				copies.Add(item == null ? null : (T)clone.Invoke(item, null));
			return copies;
		}
	}
}

using System.Collections.Generic;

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
	}
}

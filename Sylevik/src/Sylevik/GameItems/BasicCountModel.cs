using System.Collections.Generic;
using System.Linq;

namespace Sylevik.GameItems {
	/// <summary>
	/// The default count model: counts kept in memory, 0 for an id never set. Every change is
	/// reported through GameItem.InternalModelCountChange.
	/// </summary>
	public class BasicCountModel : GameItem.ICountModel {
		public static readonly BasicCountModel main = new BasicCountModel();

		Dictionary<string, int> counts = new Dictionary<string, int>();

		public string[] ids {
			get { return counts.Keys.ToArray(); }
		}

		public int GetCount(string id) {
			int count;
			return counts.TryGetValue(id, out count) ? count : 0;
		}

		public int SetCount(string id, int newCount) {
			int oldCount = GetCount(id);
			counts[id] = newCount;
			if (oldCount != newCount)
				GameItem.InternalModelCountChange(this, id, oldCount, newCount);
			return newCount;
		}
	}
}

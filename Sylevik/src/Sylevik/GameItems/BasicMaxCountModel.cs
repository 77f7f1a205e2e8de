using System;

namespace Sylevik.GameItems {
	/// <summary>
	/// The default max count model: an item's "maxCount" data value, as its JSON gives it, else its
	/// maxCount field. A negative value means no limit; an unknown id can hold none.
	/// </summary>
	public class BasicMaxCountModel : GameItem.IMaxCountModel {
		public static readonly BasicMaxCountModel main = new BasicMaxCountModel();

		public int GetMaxCount(string id) {
			GameItem item = GameItem.Get(id);
			if (item == null)
				return 0;

			if (item.ContainsKey("maxCount"))
				return Convert.ToInt32(item["maxCount"]);
			return item.maxCount;
		}
	}
}

/*
 * Filters items, then provides one GameItemProxy per remaining item and assigns the items by
 * index. With a prefab set it makes one copy per item through the Instantiator and returns the new
 * proxies; without one it reuses the proxies array set up in advance.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Sylevik.Instantiators;

namespace Sylevik.GameItems {
	public class GameItemProxyBuilder : MonoBehaviour {
		public GameItemProxy prefab;
		public Instantiator instantiator;
		public GameItemProxy[] proxies;
		public GameItemFilter filter;

		public virtual GameItemProxy[] BuildProxies(GameItem[] items) {
			GameItem[] filtered = filter.Filter(items);
			GameItemProxy[] proxies = this.proxies;

			if (prefab != null) {
				GameObject _prefab = prefab.gameObject;
				// One entry per filtered item, all pointing at the same prefab, so the
				// instantiator creates as many copies as there are items.
				GameObject[] objs = Array.ConvertAll(filtered, (i) => _prefab);
				
				GameObject[] gos = instantiator.Instantiate(objs);
				
				for(int i=0; i<gos.Length; i++) {
					// Example: the fourth item, with id "sword", becomes "03_sword".
					gos[i].name = string.Format("{0:d2}_{1}", i, filtered[i].id);
				}
		
				proxies = Array.ConvertAll(gos, (i) => i.GetComponent<GameItemProxy>());
			} else if (proxies.Length != filtered.Length) {
				Debug.LogError("List of proxies is not the same length as the filtered GameItems", this);
			}

			AssignItems(filtered, proxies);

			return proxies;
		}

		public virtual void AssignItems(GameItem[] items, GameItemProxy[] proxies) {
			for (int i=0; i<items.Length; i++) {
				proxies[i].item = items[i];
			}
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Sylevik.GameItems {
	/// <summary>
	/// Downloads images through WWW once and keeps them: in memory until unloaded, and as files
	/// under the persistent data path, which later launches read instead of the network.
	/// </summary>
	public class LocalFileCache : MonoBehaviour {
		public static LocalFileCache instance;

		Dictionary<string, Texture2D> images = new Dictionary<string, Texture2D>();
		Dictionary<string, Action<Texture2D>> pending = new Dictionary<string, Action<Texture2D>>();

		void Awake() {
			instance = this;
		}

		void OnDestroy() {
			if (instance == this)
				instance = null;
		}

		/// <summary>
		/// Calls back with the image, or with null when it can't be had. A kept image comes back at
		/// once; requests for a url already loading wait for the same download.
		/// </summary>
		public void LoadImageFromURL(string url, Action<Texture2D> callback) {
			Texture2D tex;
			if (images.TryGetValue(url, out tex)) {
				callback(tex);
				return;
			}

			if (pending.ContainsKey(url)) {
				pending[url] += callback;
				return;
			}

			pending[url] = callback;
			StartCoroutine(LoadImage(url));
		}

		IEnumerator LoadImage(string url) {
			string path = CachePath(url);
			bool cached = File.Exists(path);
			Texture2D tex = null;

			using(WWW download = new WWW(cached ? "file://" + path : url)) {
				yield return download;

				if (download.error != null) {
					Debug.LogWarning("Couldn't load " + url + ": " + download.error);
				} else {
					tex = new Texture2D(2, 2);
					if (tex.LoadImage(download.bytes)) {
						images[url] = tex;
						if (!cached) {
							Directory.CreateDirectory(Path.GetDirectoryName(path));
							File.WriteAllBytes(path, download.bytes);
						}
					} else {
						Debug.LogWarning("Not an image: " + url);
						tex = null;
					}
				}
			}

			Action<Texture2D> callbacks = pending[url];
			pending.Remove(url);
			callbacks(tex);
		}

		/// <summary>
		/// Forgets the image kept in memory; its file stays for the next load.
		/// </summary>
		public void UnloadImage(string url) {
			images.Remove(url);
		}

		// the file is named by a hash of the url, so urls ending in the same file name don't collide
		static string CachePath(string url) {
			byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(url));
			return Path.Combine(Application.persistentDataPath, "LocalFileCache", BitConverter.ToString(hash).Replace("-", ""));
		}
	}
}

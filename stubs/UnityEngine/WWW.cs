// Stand-in for the Unity engine (UnityEngine.WWW): a real download, an HTTP GET with HttpClient in the
// background, or a file:// read, done at once. A coroutine that yields it waits until it is done.
// Also AssetBundle, in a plain format of the stand-in's own: a zip archive whose entries are the assets
// (an entry "a/b.txt" is the asset "b"), loaded as TextAsset, or as Texture2D from PNG or JPEG data.
// Also the namespace UnityEngine.Networking, which SpriteGameItemWebIcon imports and uses nothing of.
// Written from the project's calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW : CustomYieldInstruction, IDisposable {
		static readonly HttpClient client = new HttpClient();
		readonly Task<byte[]> download;

		public WWW(string url) {
			this.url = url;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) download = Task.FromException<byte[]>(new ArgumentException("Invalid URL: " + url));
			else if (uri.IsFile) {
				try { download = Task.FromResult(File.ReadAllBytes(uri.LocalPath)); }
				catch (Exception e) { download = Task.FromException<byte[]>(new IOException("Couldn't open file " + uri.LocalPath, e)); }
			} else download = Get(uri);
		}

		static async Task<byte[]> Get(Uri uri) {
			using (var response = await client.GetAsync(uri)) {
				if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
				return await response.Content.ReadAsByteArrayAsync();
			}
		}

		public string url { get; }
		public bool isDone { get { return download.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		/// <summary>Null while loading and after a success; the reason of a failure.</summary>
		public string error { get { return download.IsFaulted ? download.Exception.InnerException.Message : null; } }
		public byte[] bytes { get { return download.IsCompletedSuccessfully ? download.Result : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		AssetBundle bundle;
		/// <summary>The bundle the downloaded data holds; null, with an error logged, when it holds none.</summary>
		public AssetBundle assetBundle { get { return bundle ?? (bundle = AssetBundle.FromBytes(url, bytes)); } }
		public void Dispose() { }
	}

	public sealed class AssetBundle : Object {
		readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		readonly List<Object> loaded = new List<Object>();
		string firstEntry;

		internal static AssetBundle FromBytes(string url, byte[] data) {
			var bundle = new AssetBundle { name = Path.GetFileName(url) };
			try {
				using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					foreach (var entry in zip.Entries.Where(e => e.Name != "")) {
						var content = new MemoryStream();
						using (var stream = entry.Open()) stream.CopyTo(content);
						var assetName = Path.GetFileNameWithoutExtension(entry.Name);
						bundle.entries[assetName] = content.ToArray();
						if (bundle.firstEntry == null) bundle.firstEntry = assetName;
					}
			} catch (InvalidDataException) {
				Debug.LogError("The AssetBundle '" + url + "' can't be loaded: its data is not an asset bundle.");
				return null;
			}
			return bundle;
		}

		public bool Contains(string name) { return entries.ContainsKey(name); }
		/// <summary>The first asset of the bundle.</summary>
		public Object mainAsset { get { return firstEntry == null ? null : LoadAsset(firstEntry, typeof(Object)); } }

		public Object LoadAsset(string name, Type type) {
			byte[] data;
			if (!entries.TryGetValue(name, out data)) return null;
			Object asset = null;
			if (type.IsAssignableFrom(typeof(TextAsset))) asset = new TextAsset(name, data);
			else if (type.IsAssignableFrom(typeof(Texture2D))) {
				var texture = new Texture2D(2, 2) { name = name };
				if (texture.LoadImage(data)) asset = texture;
			}
			if (asset != null) loaded.Add(asset);
			return asset;
		}

		/// <summary>Frees the bundle's data; with unloadAllLoadedObjects the assets loaded from it are destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects) {
			entries.Clear();
			firstEntry = null;
			if (unloadAllLoadedObjects) foreach (var asset in loaded) DestroyImmediate(asset);
			loaded.Clear();
		}
	}
}

namespace UnityEngine.Networking {
	public class UnityWebRequest { }
}

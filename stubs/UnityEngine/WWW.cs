// Stand-in for the Unity engine (UnityEngine.WWW): a real download, an HTTP GET with HttpClient in the
// background, or a file:// read, done at once. A coroutine that yields it waits until it is done.
// Also the namespace UnityEngine.Networking, which SpriteGameItemWebIcon imports and uses nothing of.
// Written from the project's calls; not Unity's code.
using System;
using System.IO;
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
		public void Dispose() { }
	}
}

namespace UnityEngine.Networking {
	public class UnityWebRequest { }
}

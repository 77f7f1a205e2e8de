/*
 * Loads Unity asset bundles by URL. It keeps one loaded instance per URL and one running request
 * per URL, so callers asking for the same bundle at once share a single coroutine. Saved metadata
 * for each file (a signature and the last check time) decides whether to ask the server for a
 * newer version. Otherwise bundles are read from local cache directories, and a fresh download is
 * accepted only when its computed signature matches the server's version text. Awake must run
 * first so the metadata is in memory before any load, and the dictionaries are static, so all
 * instances share them.
 */
using Sylevik.ThirdParty.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using System.IO;

public class DLCManager : MonoBehaviour
{
	/// <summary>
	/// Keyed by full URL; entries stay until Unload or UnloadAll removes them.
	/// </summary>
	protected static Dictionary<string, AssetBundleRef> loadedBundles = new Dictionary<string, AssetBundleRef>();
	/// <summary>
	/// Keyed by URL, so LoadBundle can attach more callbacks to a load that is still running
	/// instead of starting another.
	/// </summary>
	protected static Dictionary<string, BundleLoadRequest> activeRequests = new Dictionary<string, BundleLoadRequest>();

	/// <summary>
	/// Keyed by bundle file name, not URL, so two URLs ending in the same file name share one
	/// entry.
	/// </summary>
	protected static Dictionary<string, CacheEntry> cacheEntries = new Dictionary<string, CacheEntry>();

	public static event Action<AssetBundleRef> onBundleLoaded = (AssetBundleRef a) => {};

	/// <summary>
	/// Searched in order: the writable persistent folder, where CacheDownload saves files, then the
	/// app's packaged assets, read through a jar URL.
	/// </summary>
	protected static string[] cacheDirectories = new string[] {"file://"+Application.persistentDataPath, "jar:file://"+Application.dataPath+"!/assets"};

	public class AssetBundleRef
	{
		public AssetBundle			assetBundle;
		public string				url;
		
		public AssetBundleRef(string url) { this.url = url; }
	}

	public class CacheEntry
	{
		public string bundleId;
		public string signature = string.Empty;
		/// <summary>
		/// DateTime ticks, written to the JSON as a string.
		/// </summary>
		public long lastUpdateTime;
		/// <summary>
		/// Never saved; FromHashtable sets it false, so each run checks the server at least once
		/// per bundle.
		/// </summary>
		public bool updatedThisRun;

		public Hashtable ToHashtable()
		{
			Hashtable t = new Hashtable();
			t["bundleId"] = bundleId;
			t["signature"] = signature;
			t["lastUpdateTime"] = lastUpdateTime.ToString();

			return t;
		}
		public static CacheEntry FromHashtable(Hashtable t)
		{
			CacheEntry e = new CacheEntry();

			e.bundleId = t["bundleId"] as string;
			e.signature = t["signature"] as string;
			// The stored value must be a numeric string; long.Parse throws on anything else.
			e.lastUpdateTime = long.Parse(t["lastUpdateTime"] as string);
			e.updatedThisRun = false;

			return e;
		}
	}

	public class BundleLoadRequest
	{
		public event BundleCallback onComplete;

		public AssetBundleRef bundleRef;
		public string error;

		/// <summary>
		/// Runs every attached callback with the same error and bundle; on success the error stays
		/// null.
		/// </summary>
		public void Complete()
		{
			if(onComplete != null)
				onComplete(this.error, this.bundleRef);
		}
	}

	public delegate void BundleCallback(string error, AssetBundleRef bundleRef);
	public delegate void ObjectCallback(string error, UnityEngine.Object obj);

	protected virtual void Awake()
	{
		LoadCacheMetadata();
	}

	/// <summary>
	/// Reads the JSON array into cacheEntries, replacing what is there. If the file is missing, it
	/// copies the default text resource to disk and calls itself once more; the file now exists, so
	/// the recursion stops.
	/// </summary>
	protected void LoadCacheMetadata()
	{
		string cacheMetaFile = Path.Combine(Application.persistentDataPath, "dlcCacheMeta.json");
		if(File.Exists(cacheMetaFile))
		{
			string json = File.ReadAllText(cacheMetaFile);
			// If the text isn't a JSON array, the entries in memory are left unchanged.
			ArrayList cache = Json.Deserialize(json) as ArrayList;
			Debug.Log("Read JSON: " + json);
			if(cache != null)
			{
				cacheEntries.Clear();

				for(int i=0; i<cache.Count; ++i)
				{
					CacheEntry entry = CacheEntry.FromHashtable(cache[i] as Hashtable);

					// A later entry with the same bundleId overwrites an earlier one.
					cacheEntries[entry.bundleId] = entry;
				}
			}
		}
		else
		{
			Debug.Log("Cache metadata missing.  Copying defaults.");

			//File is missing.. Copy the default cache meta up
			TextAsset asset = (TextAsset)Resources.Load("dlcCacheMeta", typeof(TextAsset));
			if(asset != null)
			{
				File.WriteAllText(cacheMetaFile, asset.text);
				LoadCacheMetadata();
			}
			else
			{
				Debug.Log("Couldn't load default cache");
			}
		}
	}

	/// <summary>
	/// Rewrites the whole file from every entry in memory, including entries created this run that
	/// have never been updated.
	/// </summary>
	protected void SaveCacheMetadata()
	{
		string cacheMetaFile = Path.Combine(Application.persistentDataPath, "dlcCacheMeta.json");
		ArrayList array = new ArrayList();

		foreach(Hashtable hash in cacheEntries.Values.ToList().ConvertAll(x => x.ToHashtable()))
			array.Add(hash);

		string json = Json.Serialize(array);
		File.WriteAllText(cacheMetaFile, json);

		Debug.Log("Saved JSON to " + cacheMetaFile);
		Debug.Log(json);
	}

	/// <summary>
	/// Resources take priority: the bundle is fetched only when Resources.Load finds nothing at
	/// assetPath.
	/// </summary>
	public virtual void LoadObjectFromResourcesOrBundle<T>(string url, string assetName, string assetPath, ObjectCallback callback) where T : UnityEngine.Object
	{
		UnityEngine.Object obj = Resources.Load(assetPath, typeof(T));
		if(obj != null)
		{
			Debug.Log("Loaded object from resources: " + assetPath);
			callback(null, obj);
		}
		else
		{
			LoadObject<T>(url, assetName, callback);
		}
	}

	/// <summary>
	/// The callback gets the bundle's main asset when assetName is null or empty, otherwise the
	/// named asset, or an error string when the bundle lacks it.
	/// </summary>
	public virtual void LoadObject<T>(string url, string assetName, ObjectCallback callback) where T : UnityEngine.Object
	{
		BundleCallback bundleCallback = (string error, AssetBundleRef bundleRef) =>
		{
			if(error != null)
				callback(error, null);
			else if(string.IsNullOrEmpty(assetName))
				callback(null, bundleRef.assetBundle.mainAsset);
			else if(!bundleRef.assetBundle.Contains(assetName))
				callback("missing object from bundle: " + assetName, null);
			else
				callback(null, bundleRef.assetBundle.LoadAsset(assetName, typeof(T)));

		};

		LoadBundle(url, bundleCallback);
	}

	public virtual void LoadBundle(string url, BundleCallback callback)
	{
		string cacheId = url;

		// Joins a load already running for this URL; the callback fires when that load completes.
		if(activeRequests.ContainsKey(cacheId))
		{
			activeRequests[cacheId].onComplete += callback;
		}
		else
		{
			BundleLoadRequest req = new BundleLoadRequest();
			req.onComplete += callback;

			StartCoroutine(LoadFromCacheOrDownload(url, req));
		}
	}

	/// <summary>
	/// Every exit calls Complete once. Once the request is registered, it is removed from
	/// activeRequests when the load finishes.
	/// </summary>
	private IEnumerator LoadFromCacheOrDownload(string url, BundleLoadRequest loadRequest)
	{
		string key = url;

		// This path returns before registering in activeRequests, so there is nothing to remove.
		if(loadedBundles.ContainsKey(key))
		{
			loadRequest.bundleRef = loadedBundles[key];
			loadRequest.Complete();

			yield break;
		}

		activeRequests[key] = loadRequest;

		string bundleFilename = Path.GetFileName(url);

		bool newVersionAvailable = false;
		string newVersionHash = null;

		//Do we need to check for updates?
		if(!cacheEntries.ContainsKey(bundleFilename))
		{
			cacheEntries[bundleFilename] = new CacheEntry();
			cacheEntries[bundleFilename].bundleId = bundleFilename;
		}

		CacheEntry cacheEntry = cacheEntries[bundleFilename];
		// Checks the server if it hasn't been checked this run or more than one whole day has
		// passed. Days > 1 needs at least 48 hours: after 36 hours Days is 1, so there is no check
		// once updatedThisRun is set.
		if(!cacheEntry.updatedThisRun || DateTime.Now.Subtract(new DateTime(cacheEntry.lastUpdateTime)).Days > 1)
		{
			//Get the version of the file on the server and compare
			using(WWW download = new WWW(url + ".version"))
			{
				yield return download;

				if(download.error == null)
				{
					newVersionHash = download.text.Trim();
					// A never-updated entry has an empty signature, so any non-empty server hash
					// counts as new.
					newVersionAvailable = !cacheEntry.signature.Equals(newVersionHash);

					Debug.Log("New version hash found: " + newVersionHash);
				}
				else
				{
					// After a failed version fetch, newVersionAvailable stays false and
					// newVersionHash stays null, so the cache is tried first.
					Debug.Log(download.error);
				}
			}
		}

		Debug.Log("Old version hash: " + cacheEntry.signature);
		Debug.Log("New version found: " + newVersionHash);

		//No new version available?  Try to load from cache
		if(!newVersionAvailable)
		{
			// The first directory that yields the file wins, so a bundle only in the packaged
			// assets still loads after the persistent lookup fails.
			for(int i=0; i<cacheDirectories.Length; ++i)
			{
				string cacheURL = cacheDirectories[i] + "/" + bundleFilename;
				using(WWW download = new WWW(cacheURL))
				{
					yield return download;

					if(download.error == null)
					{
						loadRequest.bundleRef = AssetBundleLoaded(url, download.assetBundle);
						loadRequest.Complete();

						activeRequests.Remove(key);

						yield break;
					}
				}
			}
		}

		//Downloaded the new version?, check the signature, save to the cache
		using(WWW download = new WWW(url))
		{
			// Reached when a new version exists or no cache directory had the file.
			yield return download;

			if(download.error != null)
			{
				loadRequest.error = download.error;
			}
			else
			{
				string signature = SignatureHelper.ComputeSignature(download.bytes);
				Debug.Log("Signature = " + signature);

				// If the version fetch failed, newVersionHash is null, so no download passes this
				// comparison and the signature error is set.
				if(signature.Equals(newVersionHash))
				{
					// Metadata is saved before the bundle is handed out, so the next run treats
					// this hash as current.
					cacheEntry.signature = newVersionHash;
					cacheEntry.updatedThisRun = true;
					cacheEntry.lastUpdateTime = DateTime.Now.Ticks;
					SaveCacheMetadata();

					loadRequest.bundleRef = AssetBundleLoaded(url, download.assetBundle);
					// Writes into persistentDataPath, the first cache directory, so later loads of
					// this file name find it there.
					CacheDownload(download);
				}
				else
				{
					loadRequest.error = "AssetBundle signature check failed.";
				}
			}

			loadRequest.Complete();

			// After removal, a later LoadBundle for this URL starts a new coroutine, which returns
			// the bundle from loadedBundles if this load succeeded.
			activeRequests.Remove(key);
		}
	}

	/// <summary>
	/// Records the bundle under its full URL and raises onBundleLoaded before the request's
	/// callbacks run.
	/// </summary>
	protected virtual AssetBundleRef AssetBundleLoaded(string url, AssetBundle bundle)
	{
		AssetBundleRef bundleRef = new AssetBundleRef(url);
		bundleRef.assetBundle = bundle;
		loadedBundles[url] = bundleRef;

		onBundleLoaded(bundleRef);

		return bundleRef;
	}

	protected virtual void CacheDownload(WWW download)
	{
		// Uses only the last URL segment, the same file name used as the cacheEntries key and in
		// the cache lookup.
		string filename = Path.GetFileName(download.url);
		string fullpath = Application.persistentDataPath + "/" + filename;

		FileStream stream = new FileStream(fullpath, FileMode.Create);
		stream.Write(download.bytes, 0, download.bytes.Length);
		stream.Close();
	}

	/// <summary>
	/// Passes allObjects through, so assets loaded from the bundle are destroyed too when it is
	/// true; URLs that aren't loaded are ignored.
	/// </summary>
	public virtual void Unload(string url, bool allObjects)
	{
		string key = url;

		AssetBundleRef bundleRef;
		if(loadedBundles.TryGetValue(key, out bundleRef))
		{
			bundleRef.assetBundle.Unload(allObjects);
			bundleRef.assetBundle = null;

			loadedBundles.Remove(key);
		}
	}

	public virtual void UnloadAll()
	{
		// The dictionary is only read inside the loop and cleared afterwards, so the enumeration
		// stays valid.
		foreach(var key in loadedBundles.Keys)
		{
			AssetBundleRef bundleRef = loadedBundles[key];
			bundleRef.assetBundle.Unload(true);
			bundleRef.assetBundle = null;
		}

		loadedBundles.Clear();
	}
}

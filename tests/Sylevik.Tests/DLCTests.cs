using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DLCTests : GameTest
{
	readonly string server;
	readonly string url;
	string error;
	Object loaded;

	public DLCTests()
	{
		ResetManagerStatics();
		// The content server is a folder on this machine, read through file:// URLs.
		server = Path.Combine(dataPath, "server");
		Directory.CreateDirectory(server);
		url = new System.Uri(Path.Combine(server, "pack.bundle")).AbsoluteUri;
	}

	/// <summary>The manager's caches are static; a new launch starts them afresh, with this launch's folders.</summary>
	static void ResetManagerStatics()
	{
		var statics = BindingFlags.NonPublic | BindingFlags.Static;
		foreach (var name in new[] { "loadedBundles", "activeRequests", "cacheEntries" })
			((IDictionary)typeof(DLCManager).GetField(name, statics).GetValue(null)).Clear();
		typeof(DLCManager).GetField("cacheDirectories", statics).SetValue(null, new[] { "file://" + Application.persistentDataPath, "jar:file://" + Application.dataPath + "!/assets" });
	}

	void Relaunch()
	{
		Restart();
		ResetManagerStatics();
	}

	/// <summary>Puts a bundle holding one text asset on the server, with the .version file given or its own signature.</summary>
	byte[] Serve(string text, string version = null)
	{
		var zip = new MemoryStream();
		using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
		using (var writer = new StreamWriter(archive.CreateEntry("Assets/greeting.txt").Open()))
			writer.Write(text);
		var bytes = zip.ToArray();
		File.WriteAllBytes(Path.Combine(server, "pack.bundle"), bytes);
		File.WriteAllText(Path.Combine(server, "pack.bundle.version"), version ?? SignatureHelper.ComputeSignature(bytes) + "\n");
		return bytes;
	}

	void Load(string assetName = "greeting")
	{
		error = "pending";
		loaded = null;
		var manager = Object.FindObjectOfType<DLCManager>() ?? new GameObject("DLC").AddComponent<DLCManager>();
		manager.LoadObject<TextAsset>(url, assetName, (e, o) => { error = e; loaded = o; });
		StandIn.Run(0.3f);
	}

	[Fact]
	public void SignedBundleIsDownloadedCachedAndLoadedAndTheCacheServesAnUnchangedVersion()
	{
		Serve("Hello from the forest");
		Load();
		Assert.Null(error);
		Assert.Equal("Hello from the forest", ((TextAsset)loaded).text);
		Assert.Equal(File.ReadAllBytes(Path.Combine(server, "pack.bundle")), File.ReadAllBytes(Path.Combine(dataPath, "pack.bundle")));
		Assert.True(File.Exists(Path.Combine(dataPath, "dlcCacheMeta.json")));
		Load("missing");
		Assert.Equal("missing object from bundle: missing", error);

		// Next launch, the server's version is the same: the cached copy serves, without the server's bundle.
		File.Delete(Path.Combine(server, "pack.bundle"));
		Relaunch();
		Load();
		Assert.Null(error);
		Assert.Equal("Hello from the forest", ((TextAsset)loaded).text);

		// A new version on the server is fetched.
		Relaunch();
		Serve("Hello from the beach");
		Load();
		Assert.Null(error);
		Assert.Equal("Hello from the beach", ((TextAsset)loaded).text);
	}

	[Fact]
	public void BundleWithAWrongSignatureIsRefusedAndNotCached()
	{
		Serve("Forged", "0123456789abcdef0123456789abcdef01234567");
		Load();
		Assert.Equal("AssetBundle signature check failed.", error);
		Assert.Null(loaded);
		Assert.False(File.Exists(Path.Combine(dataPath, "pack.bundle")));

		// Nor is one whose .version file is missing.
		File.Delete(Path.Combine(server, "pack.bundle.version"));
		Relaunch();
		Load();
		Assert.Equal("AssetBundle signature check failed.", error);
	}

	[Fact]
	public void DefaultCacheMetadataFromResourcesIsInstalledAndTrusted()
	{
		var bytes = Serve("Shipped with the game");
		File.Move(Path.Combine(server, "pack.bundle"), Path.Combine(dataPath, "pack.bundle"));
		var resources = Path.Combine(dataPath, "Resources");
		Directory.CreateDirectory(resources);
		File.WriteAllText(Path.Combine(resources, "dlcCacheMeta.json"),
			"[{\"bundleId\":\"pack.bundle\",\"signature\":\"" + SignatureHelper.ComputeSignature(bytes) + "\",\"lastUpdateTime\":\"0\"}]");
		StandIn.ResourcesFolder = resources;
		try
		{
			Load();
			Assert.Null(error);
			Assert.Equal("Shipped with the game", ((TextAsset)loaded).text);
			Assert.True(File.Exists(Path.Combine(dataPath, "dlcCacheMeta.json")));
		}
		finally { StandIn.ResourcesFolder = null; }
	}
}

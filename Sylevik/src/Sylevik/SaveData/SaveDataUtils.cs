using System.IO;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;

namespace Sylevik.SaveData
{
	/// <summary>
	/// Utility methods for saving and loading game save data.
	/// </summary>
	public static class SaveDataUtils
	{
		/// <summary>
		/// Gets the path to the persistent data.
		/// </summary>
		/// <returns>The file path.</returns>
		/// <param name="filename">Filename.</param>
		public static string PersistentFilePath (string filename)
		{
			return Application.persistentDataPath + "/" + filename;
		}

		/// <summary>
		/// Save the specified object to file using Protobuf
		/// </summary>
		/// <param name="obj">Object of T</param>
		/// <param name="filename">Filename.</param>
		public static void Save (object obj, string filename)
		{
			if (obj == null) {
				Debug.Log ("Cannot save, obj is null");
				return;
			}

			if (string.IsNullOrEmpty (filename)) {
				Debug.LogWarning ("Cannot save, filename is null or empty");
				return;
			}

			string path = PersistentFilePath (filename);
			
			// FileMode.Create truncates any existing file. If Serialize throws, the stream is not
			// closed and the file can be left partly written.
			Stream fs = File.Open(path, FileMode.Create, FileAccess.Write);
			var model = new SaveDataSerializer ();
			model.Serialize (fs, obj);
			fs.Close ();
		}

		/// <summary>
		/// Load the specified filename and obj.
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <param name="obj">The existing object</param>
		/// <typeparam name="T">Type of the object</typeparam>
		/// <returns>Returns if the file existed and had data to load.</returns>
		public static bool Load<T> (string filename, T obj) where T : class
		{
			if (string.IsNullOrEmpty (filename)) {
				Debug.LogWarning ("Cannot load, filename is null or empty");
				return false;
			}

			string path = PersistentFilePath (filename);

			if (!File.Exists (path)) {
				return false;
			}

			Stream fs = File.Open(path, FileMode.Open, FileAccess.Read);
			var model = new SaveDataSerializer ();
			// Merges the file into obj instead of building a new one, so fields not in the file
			// keep their current values.
			try {
				model.Deserialize (fs, obj, typeof(T));
			} finally {
				fs.Close ();
			}
			return true;
		}

		/// <summary>
		/// Gets a copy of the object from serialization data
		/// </summary>
		/// <returns>The copy.</returns>
		/// <param name="obj">Object to copy</param>
		/// <typeparam name="T">Type of object</typeparam>
		public static T GetCopy <T> (object obj) where T : class
		{
			Stream ms = new MemoryStream ();
			var model = new SaveDataSerializer();
			model.Serialize (ms, obj);
			ms.Seek (0, SeekOrigin.Begin);
			// Passing null makes Deserialize build a new instance, so the result shares no
			// references with obj.
			T copy = model.Deserialize (ms, null, typeof(T)) as T;
			ms.Close ();
			return copy;
		}

		/// <summary>
		/// Deletes the file.
		/// </summary>
		/// <param name="filename">Filename.</param>
		public static void Delete (string filename)
		{
			string path = PersistentFilePath (filename);
			if (File.Exists (path)) {
				Debug.Log ("Deleting " + path);
				File.Delete (path);
			}
		}
	}
}

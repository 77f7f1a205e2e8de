using UnityEngine;
using Sylevik.SaveData;

namespace Sylevik.SaveData
{
	/// <summary>
	/// Non-generic class to allow save data file management
	/// </summary>
	public abstract class SaveDataFileBase : MonoBehaviour
	{
		public string fileName;
		/// <summary>
		/// Not serialized by Unity, so autoSave is false on every load until code sets it.
		/// </summary>
		[System.NonSerialized]
		public bool autoSave = false;

		public void AutoSave(){
			if (autoSave)
				Save ();
		}

		public void Delete(){
			SaveDataUtils.Delete(fileName);
		}

		/// <summary>
		/// Base methods do nothing; SaveDataFile&lt;T&gt; overrides them.
		/// </summary>
		public virtual void Reset(){}
		public virtual void Save(){}
		public virtual void Load(){}
	}

	public class SaveDataFile<T> : SaveDataFileBase where T : class, new()
	{
		public T _data;

		public T data{
			get{
				return _data;
			}
			set{
				_data = value;
				OnDataInstanceChanged ();
			}
		}

		public override void Reset(){
			data = new T ();
		}

		public override void Save(){
			OnWillSave ();
			SaveDataUtils.Save (_data, fileName);
		}

		/// <summary>
		/// Data is read into the existing instance, so the setter and OnDataInstanceChanged fire
		/// only when there was no instance yet.
		/// </summary>
		public override void Load(){
			if (_data == null){
				data = new T();
			}
			// OnDidLoad runs only when the file exists and the file name is not empty.
			if (SaveDataUtils.Load<T>(fileName, _data))
				OnDidLoad();
		}

		/// <summary>
		/// Gets called when WillSave is called from Save().
		/// </summary>
		protected virtual void OnWillSave(){}

		/// <summary>
		/// Gets called when DidLoad has been called from Load().
		/// </summary>
		protected virtual void OnDidLoad(){}

		/// <summary>
		/// Gets called when the _data property has an instance changed in data setter.
		/// </summary>
		protected virtual void OnDataInstanceChanged(){}
	}
}

using UnityEngine;

namespace Sylevik.Presets
{
	/// <summary>
	/// A component holding named presets, which it can jump or animate to by name.
	/// </summary>
	public abstract class PresetsBase : MonoBehaviour
	{
		public abstract Preset GetPreset(string name);

		public abstract void GoTo(Preset preset);

		public abstract void AnimateTo(Preset preset);

		/// <summary>
		/// The first preset in the array with the given name, or null.
		/// </summary>
		protected Preset GetPreset(string name, Preset[] presets)
		{
			foreach (Preset preset in presets)
			{
				if (preset != null && preset.name == name)
				{
					return preset;
				}
			}
			return null;
		}

		public void GoTo(string name)
		{
			Preset preset = FindPreset(name);
			if (preset != null) GoTo(preset);
		}

		public void AnimateTo(string name)
		{
			Preset preset = FindPreset(name);
			if (preset != null) AnimateTo(preset);
		}

		Preset FindPreset(string name)
		{
			Preset preset = GetPreset(name);
			if (preset == null)
			{
				Debug.LogWarning(string.Format("{0} has no preset named '{1}'.", this.name, name));
			}
			return preset;
		}
	}
}

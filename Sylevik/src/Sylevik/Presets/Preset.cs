namespace Sylevik.Presets
{
	/// <summary>
	/// A set of values stored under a name, which a PresetsBase can go or animate to.
	/// </summary>
	[System.Serializable]
	public class Preset
	{
		public string name;
	}
}

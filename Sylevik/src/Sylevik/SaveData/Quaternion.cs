namespace Sylevik.SaveData
{
	/// <summary>
	/// A saved Quaternion, as SaveDataSerializer writes it.
	/// </summary>
	public sealed class Quaternion
	{
		public float x, y, z, w;
	}
}

namespace Sylevik.SaveData
{
	/// <summary>
	/// A saved Vector3, as SaveDataSerializer writes it.
	/// </summary>
	public sealed class Vector3
	{
		public float x, y, z;
	}
}

namespace Sylevik.SaveData
{
	/// <summary>
	/// A saved Vector2, as SaveDataSerializer writes it.
	/// </summary>
	public sealed class Vector2
	{
		public float x, y;
	}
}

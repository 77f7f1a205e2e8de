using UnityEngine;

namespace Sylevik.Core
{
	/// <summary>
	/// Holds the device groups of the game.
	/// </summary>
	public class DeviceGroups : MonoBehaviour
	{
		public DeviceGroup[] groups;
	}
}

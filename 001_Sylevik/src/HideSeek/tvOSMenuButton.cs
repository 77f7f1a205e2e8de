using UnityEngine;
using UnityEngine.Events;

namespace HideSeek
{
	/// <summary>
	/// Holds the menu button name and the event for it.
	/// </summary>
	public class tvOSMenuButton : MonoBehaviour
	{
		public string menuButton = "MenuButton";

		public bool allowExitToHome;
		
		public UnityEvent menuPressed;
	}
}

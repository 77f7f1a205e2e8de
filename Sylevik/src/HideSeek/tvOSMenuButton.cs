using UnityEngine;
using UnityEngine.Events;

namespace HideSeek
{
	/// <summary>
	/// Raises menuPressed when the remote's menu button is pressed.
	/// </summary>
	public class tvOSMenuButton : MonoBehaviour
	{
		public string menuButton = "MenuButton";

		public bool allowExitToHome;
		
		public UnityEvent menuPressed;

		void Update()
		{
			if (Input.GetButtonDown(menuButton))
			{
				menuPressed.Invoke();
			}
		}
	}
}

using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace HideSeek
{
	/// <summary>
	/// Keeps remote focus sane when the collectible menu opens and closes, and tells the click
	/// controller to pause.
	/// </summary>
	public class tvOSCollectibleButton : MonoBehaviour
	{
		public string playButton = "PlayButton";

		public GameObject summerThemeButton;	// The app's button to enable the summer theme.
		public GameObject hatsToggle;			// The game's button to summon hats.
		
		public GameObject leeLumpyStar;			// The game's button to summon stars.
		
		public UnityEvent buttonPressed;
		
		public static event Action onCollectibleMenuOpen = delegate { };
		public static event Action onCollectibleMenuClose = delegate { };
		
		GameObject currentActiveButton;


		#region Monobehavior Methods

		void Update()
		{
			if (Input.GetButtonDown(playButton))
			{
				buttonPressed.Invoke();
			}
		}

		#endregion

		public void OnOpenMenu()
		{
			// An inactive object cannot take focus, so selection is cleared instead.
			if (hatsToggle.activeSelf)
			{
				// The hats button will be in view and active, so select it.
				EventSystem.current.SetSelectedGameObject(hatsToggle);
			}
			else
			{
				// The hats button will be either out of view or inactive, and thus not selectable.
				EventSystem.current.SetSelectedGameObject(null);
			}
			
			// Raised after selection so listeners see the menu state already set.
			onCollectibleMenuOpen();
		}
		
		public void OnCloseMenu()
		{
			// With no earlier SwitchToMenu or SwitchToGame, focus returns to the summer theme
			// button.
			if (currentActiveButton == null)
			{
				// Default to the summerThemeButton button.
				currentActiveButton = summerThemeButton;
			}
			EventSystem.current.SetSelectedGameObject(currentActiveButton);
			
			onCollectibleMenuClose();
		}

		public void SwitchToMenu()
		{
			currentActiveButton = summerThemeButton;
		}

		public void SwitchToGame()
		{
			currentActiveButton = leeLumpyStar;
		}
	}
}

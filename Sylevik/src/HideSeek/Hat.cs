using UnityEngine;
using System;
using Sylevik.Core;

namespace HideSeek {
//=============================================================
/**
 * @brief Specifies whether a hat should be displayed on Lumpy.
 * @details Used for the hat game mode, in which collected items are hats instead.
 */
public class Hat : MonoBehaviour {
	//======================================
	static bool _hatsEnabled = true;

	public static event Action onHatsChanged = delegate {};

	/// <summary>
	/// Hats show only when the option is on and every collectible has been found.
	/// </summary>
	public static bool hatsEnabled {
		get {
			return _hatsEnabled && HideSeekCollectibleManager.AllCollectiblesFound();
		}

		set {
			_hatsEnabled = value;
			onHatsChanged.Invoke();
		}
	}

	//===
	/// @cond HIDDEN 
	private Renderer[] renderers;
	/// @endcond

	//======================================
	void OnEnable(){
		// Renderers are cached on enable, so children added later are not toggled.
		renderers = GetComponentsInChildren<Renderer>();
		onHatsChanged += OnHatsChanged;
		// Also refreshes when collection completes, because that changes the getter's result.
		HideSeekCollectibleManager.onAllItemsCollected += OnHatsChanged;
		UpdateDisplay();
	}

	void OnDisable(){
		onHatsChanged -= OnHatsChanged;
		HideSeekCollectibleManager.onAllItemsCollected -= OnHatsChanged;
	}

	void OnHatsChanged(){
		UpdateDisplay();
	}
	//======================================
	
	public void UpdateDisplay() {
		for (int i = 0; i < renderers.Length; i++) {
			renderers[i].enabled = hatsEnabled;
		}
	}
}}

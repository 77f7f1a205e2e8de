/*
 * When enabled, checks whether its collectible type has been found and, if so, clears the material
 * on its own Image and its parent's Image; unfound icons keep their materials. An Image is needed
 * on both objects, otherwise an error is logged and nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HideSeek {
//=============================================================
/**
 * @brief Updates the collectible icon to show that the collectible
 *		has been found.
 */
public class HideSeekCollectibleIcon : MonoBehaviour {

	public CollectibleType collectibleType;

	void OnEnable(){
		UpdateDisplay();
	}

	private void UpdateDisplay(){
		if (HideSeekCollectible.CheckItemCollected (collectibleType)){
			Image img = GetComponent<Image>();
			Transform parent = transform.parent;
			Image parentImg = parent.GetComponent<Image>();
			if (img == null || parentImg == null) {
				Debug.LogError ("Collectible icon " + collectibleType.ToString () + " has no renderer");
				return;
			}
			
			img.material = null;
			parentImg.material = null;
		}
	}
}}

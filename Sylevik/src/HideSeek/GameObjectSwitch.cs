using UnityEngine;
using System;

namespace HideSeek {
//=============================================================
/**
 * @brief Enables GameObjects from a list based on a key.
 */
public class GameObjectSwitch : MonoBehaviour {
	//======================================
	/**
	 * @brief Named groups of several game objects.
	 */
	[Serializable]
	public class NamedGameObjects {
		public string name;
		public GameObject[] objects;
	}

	public NamedGameObjects[] gameObjects;

	/// <summary>
	/// Names are compared exactly; a key that matches no group turns every group off.
	/// </summary>
	public void SetGroupActive(string key){
		for (int i = 0; i < gameObjects.Length; i++) {
			SetGameObjectsActive(gameObjects[i].objects, gameObjects[i].name.Equals(key));
		}
	}

	private void SetGameObjectsActive(GameObject[] objects, bool active){
		for (int i = 0; i < objects.Length; i++) {
			objects[i].SetActive(active);
		}
	}
}}

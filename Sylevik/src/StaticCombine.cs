/*
 * On Awake, statically batches meshes under this object. It uses either the listed objects or,
 * with exclusionaryList set, this object's children minus the children of each listed object.
 */
using UnityEngine;
using System.Collections.Generic;
using Sylevik.Core.Extensions;

public class StaticCombine : MonoBehaviour {

	public bool exclusionaryList;
	public GameObject[] objects;

	void Awake() {
		if(exclusionaryList){
			List<GameObject> children = new List<GameObject>(gameObject.GetChildren());
			for(int i = 0; i < objects.Length; i++){
				GameObject[] subChildren = objects[i].GetChildren();
				for(int j = 0; j < subChildren.Length; j++){
					children.Remove(subChildren[j]);
				}
			}
			// The root is removed from the list, because it is passed separately as the static
			// batch root.
			children.Remove(gameObject);
			StaticBatchingUtility.Combine(children.ToArray(), gameObject);
		}
		else{
			StaticBatchingUtility.Combine(objects, gameObject);
		}
	}
}

/*
 * Pairs a cubemap with its volume and the blend weight set by CubemapManager. Its context-menu
 * action renders the cubemap from this object's Camera.
 */
using UnityEngine;


[System.Serializable]
public class LocalCubemap : MonoBehaviour
{
	public Cubemap cubemap;
	public LocalCubemapVolume volume;
	public float weight;

    [ContextMenu("Render Cubemap")]
	public void RenderCubemap () 
	{
	    var cam = GetComponent<Camera>();
		cam.RenderToCubemap (cubemap);
	}

	void OnDrawGizmosSelected() 
	{
	}
}

/*
 * Every frame, in edit mode too, blends up to three reflection cubemaps whose volumes contain the
 * main camera into box-projected materials. GetKCubemaps picks the cubemaps and normalises their
 * weights. Update writes each material's inverse box matrix and fills each cubemap slot, padding
 * unused slots with a scene LocalCubemap at zero weight.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[ExecuteInEditMode]
[System.Serializable]
public class CubemapManager : MonoBehaviour 
{
    public string cubemapFolder = string.Empty;
    
    public Cubemap cubemapTarget;
    public Material localCubemapMaterial;

    public bool showMaterials = true;

    public List<Material> materials = new List<Material>();

    public List<BoxVolume> volumes = new List<BoxVolume>();

	public void Update()
	{
		// number of neighbouring local cubemaps used for blending
		int max = 3;
		var position = Camera.main.GetComponent<Transform>().position;
		var global = GameObject.FindObjectOfType(typeof(LocalCubemap)) as LocalCubemap;

        var kCubemaps = GetKCubemaps( position, max );

		for ( int i=0; i < materials.Count; i++ ) {
			// Volumes are paired with materials by index, so the volumes list needs at least as
			// many entries.
			if ( materials[i] != null && volumes[i] != null ) {
				var m = volumes[i].transform.localToWorldMatrix;
				var t = volumes[i].bounds.center;
				var r = Quaternion.identity;
				var s = volumes[i].bounds.extents;
				// Scales a unit cube to the bounds extents around their centre, then moves it into
				// world space. The inverse maps world points into the box's -1..1 space.
				var matrix = m * Matrix4x4.TRS( t , r , s );
				
				materials[i].SetMatrix ("_EnvBoxMatrix", matrix.inverse );
				for ( int j = 0; j < max; j++ ) {
					if ( j < kCubemaps.Count ) {
						materials[i].SetVector (string.Format("_EnvBoxPos{0}",j), kCubemaps[j].transform.position);
						materials[i].SetTexture(string.Format("_EnvBoxCube{0}",j)	, kCubemaps[j].cubemap);
						materials[i].SetFloat(string.Format("_EnvBoxWeight{0}",j), kCubemaps[j].weight);
					}
					else {
						materials[i].SetVector (string.Format("_EnvBoxPos{0}",j), global != null ? global.transform.position : Vector3.zero);
						materials[i].SetTexture(string.Format("_EnvBoxCube{0}",j)	, global != null ? global.cubemap : null);
						materials[i].SetFloat(string.Format("_EnvBoxWeight{0}",j),0);					
					}
				}
			}
		}
	}
	
	public List<LocalCubemap> GetKCubemaps( Vector3 position, int k )
	{
        var kCubemaps = (from map in (LocalCubemap[])GameObject.FindObjectsOfType(typeof(LocalCubemap))
            where map.volume != null
            where map.volume.Contains( position )
            orderby map.volume.Distance( position )
			select map).Take(k).ToList();

		float totalWeight = 0;
		foreach ( var cubemap in kCubemaps ) {
			cubemap.weight = cubemap.volume.GetScaledWeight( position );
			totalWeight += cubemap.weight;
		}
		// Divides the weights by their sum so they add to 1; for example, raw weights 1 and 3
		// become 0.25 and 0.75. If every weight is zero, they are left as they are.
		if ( totalWeight > 0 ) {
			foreach ( var cubemap in kCubemaps ) {
				cubemap.weight = Mathf.Clamp01( cubemap.weight/totalWeight );
			}
		}
		return kCubemaps;
	}
}

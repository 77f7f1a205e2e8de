/*
 * Camera effect that enables the depth texture and renders the scene with a replacement shader.
 * Each frame it blits the image through a material built from a depth-only shader. Both shaders
 * are found by name in Start, before the material is created from them.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(Camera))]
[AddComponentMenu ("Image Effects/Depth Only")]
public class DrawDepth : MonoBehaviour
{
	private Shader depthShader;
	private Shader clipTransparent;
	private Material apply;
	private RenderTexture depthRenderTexture;
	
	//Called when start
	void Start()
	{
	    Camera cam = GetComponent<Camera>();
		cam.depthTextureMode |= DepthTextureMode.Depth;
		
		FindShaders();
		CreateMaterials();

		cam.SetReplacementShader( clipTransparent, null );
	}
	
	private void FindShaders()
	{
		if (!depthShader) { depthShader = Shader.Find ("Fx/DepthOnly"); }
		if (!clipTransparent) { clipTransparent = Shader.Find ("Custom/ClipTransparentWriteDepth"); }

	}
	
	//Create the material if it does not exist
	private void CreateMaterials(){
		if( !apply ){
			apply = new Material(depthShader);
			// DontSave keeps this runtime material out of the saved scene, which is why OnDisable
			// destroys it by hand; the next render makes it again.
			apply.hideFlags = HideFlags.DontSave;
		}
	}
	
	//Called when disable or close
	void OnDisable(){
		if(apply){ 
			DestroyImmediate(apply);
			apply = null;
		}
	}
	
	//Blit the depth shader on the render
	void OnRenderImage(RenderTexture source, RenderTexture destination ){ 
		CreateMaterials();
		Graphics.Blit(source, destination, apply );	
	}
}

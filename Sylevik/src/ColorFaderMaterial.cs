/*
 * Writes the fader's colour into a named colour property on the materials of a set of renderers.
 * When none are listed, it falls back to this object's own renderer. Renderers are switched on or
 * off by alpha.
 */
using UnityEngine;

/// <summary>
/// Color fader material.
/// Sets the color input of a material to the ColorFader's color
/// </summary>
public class ColorFaderMaterial : MonoBehaviour {
    public Renderer[] renderers;
    public ColorFader fader;
    public string colorInput = "_Color";
    public bool disableRenderers = true;
    
    void Awake() {
        if ( fader == null ) {
            fader = GetComponent<ColorFader>();
        }
    }
    
    void Start() {
        if ( renderers.Length == 0 ) {
            var r = GetComponent<Renderer>();
            if ( r != null ) { 
                renderers = new Renderer[]{r};
            }
        }
        if ( fader != null ) {
            SetColor( fader.color );
        }
    }
    
    void OnEnable() {
        if ( fader != null ) {
            fader.onColorChange += SetColor;
        }
    }
    
    void OnDisable() {
        if ( fader != null ) {
            fader.onColorChange -= SetColor;
        }
    }
    
    public void SetColor(Color c) {
        foreach ( var r in renderers ) {
            // Renderer.material gives each renderer its own material instance, so shared materials
            // are not edited.
            r.material.SetColor( colorInput, c );
            // A renderer is disabled only when alpha is exactly 0 and disableRenderers is set. It
            // is re-enabled at any positive alpha, whatever the flag.
            if ( r.enabled ) {
                if ( c.a == 0 && disableRenderers ) {
                    r.enabled = false;
                }
            }
            else if ( c.a > 0 ) {
                r.enabled = true;
            }
        }
    }
}

/*
 * Copies the fader's colour onto a SpriteRenderer, taking both references from this object when
 * they are not assigned. The current colour is applied in Start and later changes arrive through
 * the event.
 */
using UnityEngine;

/// <summary>
/// Color fader sprite.
/// Sets the SpriteRenderer's color to the color of the fader.
/// </summary>
public class ColorFaderSprite : MonoBehaviour {
    public ColorFader fader;
    public SpriteRenderer spriteRenderer;
    
    /// <summary>
    /// Awake runs before OnEnable, so the subscription made there sees the fader found here.
    /// </summary>
    void Awake() {
        if ( fader == null ) {
            fader = GetComponent<ColorFader>();
        }
        
        if ( spriteRenderer == null ) {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
    }
    
    void Start() {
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
    
    public void SetColor( Color c ) {
        spriteRenderer.color = c;
    }
}

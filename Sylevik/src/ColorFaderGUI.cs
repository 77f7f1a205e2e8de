/*
 * Shows the fader's colour as a full-screen overlay. The colour is kept in a one-pixel texture
 * that is rewritten on each change and stretched over the screen in OnGUI. Drawing is skipped
 * while alpha is zero.
 */
using UnityEngine;

/// <summary>
/// Color Fader GUI
/// Draws a color fade overlay OnGUI
/// </summary>

public class ColorFaderGUI : MonoBehaviour {
    public static ColorFaderGUI main {
        get {
            // Returns null when there is no main camera; otherwise returns the component on that
            // camera, which may also be null.
            if ( Camera.main != null ) {
                return Camera.main.GetComponent<ColorFaderGUI>();
            }
            return null;
        }
    }

    public ColorFader fader;

    Texture2D texture;

    public int overlayDepth = -100;

    public Color defaultColor = new Color(0,0,0,0);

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
    
    void Start() {
        texture = new Texture2D(1,1);
        if ( fader != null ) {
            SetColor(fader.color);
        }
        else {
            SetColor(defaultColor);
        }
    }
    
    void OnDestroy() {
        Destroy(texture);
    }

    void SetColor(Color c) {
        texture.SetPixel(0,0,c);
        texture.Apply();
    }

    void OnGUI() {
        if ( texture.GetPixel(0,0).a > 0 ) {
            GUI.depth = overlayDepth;
            GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height ), texture);
        }
    }
}

/*
 * Animates a colour from its current value toward a target over a duration and sends every change
 * through onColorChange, which the overlay, material and sprite components subscribe to. All Fade
 * overloads end in Fade(Color, float). That method stops any running sequence, then either sets
 * the colour at once or interpolates linearly from the colour held at call time. The color setter
 * raises the event only when the value differs.
 */
using UnityEngine;
using Sylevik.Sequences;

/// <summary>
/// Simple color fader that will interpolate over a duration. Listeners receive the color through the onColorChange event.
/// </summary>
public class ColorFader : MonoBehaviour {
    public delegate void OnColorChange(Color c);

    /// <summary>
    /// The callback that will on color change.
    /// </summary>
    public event OnColorChange onColorChange = new OnColorChange( c=>{});
    
    public bool playAutomatically;
    
    // this fader's color
    public Color _color = new Color(0,0,0,0);

    public Color color {
        get {
            return _color;
        }
        set {
            if ( _color != value ) {
                _color = value;
                onColorChange(_color);
            }
        }
    }

    public Color targetColor = new Color(0,0,0,1);

    public float fadeDuration = 2.0f;

    private Sequence seq;
    
    void Awake() {
        Sequencer.Create();
    }
    
    void Start() {
        if ( playAutomatically ) {
            Fade( targetColor, fadeDuration );
        }
    }

    public void FadeIn( ) {
        var c = targetColor;
        // A target with zero alpha would fade in to nothing, so alpha is forced to 1; for example,
        // target (0,0,0,0) fades to (0,0,0,1).
        if ( c.a <= 0 ) {
            c.a = 1;
        }
        Fade(c);
    }

    public void FadeOut() {
        var c = targetColor;
        c.a = 0;
        Fade(c);
    }
    
    public void Fade() {
        Fade(targetColor,fadeDuration);
    }
    
    public void Fade(Color newColor) {
        Fade(newColor,fadeDuration);
    }
    
    public void Fade(float duration) {
        Fade(targetColor,duration);
    }
    
    public void Fade(Color fromColor, Color toColor, float duration) {
        color = fromColor;
        Fade(toColor,duration);
    }
    
    public void Fade(Color newColor, float duration) {
        if ( seq != null ) seq.Stop();
        // A zero or negative duration skips the sequence and applies the colour immediately.
        if ( duration <= 0 ) {
            color = newColor;
            return;
        }
        var startColor = _color;
        seq = Sequencer.RunNew("ColorFader", null).ThenAnimate((t)=>{
            color = FadeColor(startColor,newColor,t);
        }, duration, IntervalFunction.Linear).ThenDo(()=>{
            seq = null;
        });
    }
    
    Color FadeColor(Color a, Color b, float t) {
        return a + (b - a) * t;
    }
}

/*
 * Runs FadeIn or FadeOut on the assigned fader, chosen by fadeIn.
 */
using UnityEngine;

public class ColorFaderFade : MonoBehaviour {
    public ColorFader fader;
    public bool fadeIn = true;

    public void Run() {
        if ( fadeIn ) {
            fader.FadeIn();
        }
        else {
            fader.FadeOut();
        }
    }
}

/*
 * Mirrors a ColorFader's alpha onto a projector material tinted with the search ring's default
 * color, and tells the ring when the fade reaches zero. If no fader is assigned, Awake takes the
 * one on this object. OnEnable seeds the material and subscribes before any change arrives.
 */
using UnityEngine;
using Sylevik.Core;
using Sylevik.Core.Extensions;

namespace HideSeek
{
    public class ColorFaderProjector : MonoBehaviour
    {
        public Projector projector;
        public ColorFader fader;
        public LumpySearchRing searchRing;

        public string colorInput = "_Color";

        void Awake()
        {
            if (fader == null)
            {
                fader = GetComponent<ColorFader>();
            }
        }

        void OnEnable()
        {
            if (fader != null)
            {
                // Only the alpha comes from the fader; the hue always comes from the search ring.
                var searchColor = searchRing.defaultColor.WithAlpha(fader.targetColor.a);

                projector.material.SetColor(colorInput, searchColor);

                fader.color = fader.targetColor;
                fader.onColorChange += SetColor;
            }
        }

        void OnDisable()
        {
            if (fader != null)
            {
                fader.onColorChange -= SetColor;
            }
        }

        public void SetColor(Color c)
        {
            projector.material.SetColor(colorInput, searchRing.defaultColor.WithAlpha(c.a));

            // Approximately is used rather than equality, so a fade that ends a tiny float above
            // zero still counts as finished.
            if (Mathf.Approximately(c.a, 0f))
            {

                searchRing.FaderFinished();
            }
        }

        public void SearchArea()
        {
            searchRing.TimeToSearch();
        }
    }
}

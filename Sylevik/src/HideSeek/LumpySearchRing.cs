/*
 * Manages a projector-drawn search ring: it picks the projector material from the chosen theme,
 * hides the ring when the game ends or resets, and turns its public FaderFinished and TimeToSearch
 * calls into two static events.
 */
using UnityEngine;

namespace HideSeek
{
    public class LumpySearchRing : MonoBehaviour
    {
        public static event System.Action onProjectorFadeOut = () => {};
        public static event System.Action onProjectorGrown = () => {};

        public Projector projector;
        public Material defaultMaterial;
        public Material winterMaterial;
        public GameObject ring;
        public Color defaultColor;

        #region MonoBehaviours
        void OnEnable() {
            ThemeController.onThemeChosen += SetMaterial;
            EndGameHandler.onStaticGameDidEnd += StopRing;
            ResetGameActions.onReset += StopRing;
        }

        void OnDisable() {
            ThemeController.onThemeChosen -= SetMaterial;
            EndGameHandler.onStaticGameDidEnd -= StopRing;
            ResetGameActions.onReset -= StopRing;
        }
        #endregion

        #region GameEvents
        void SetMaterial(string theme) {
            // The comparison ignores case through ToLower; any theme other than winter falls back
            // to the default material.
            if(theme.ToLower() == "winter") {
                projector.material = winterMaterial;
            }
            else {
                projector.material = defaultMaterial;
            }
            defaultColor = projector.material.color;
        }

        #endregion

        void StopRing() {
            ring.SetActive(false);
        }

        public void FaderFinished() {
            // The fade-out event fires only if the ring was still visible, so repeat calls after
            // it is hidden stay silent.
            if(ring.activeSelf) {
                onProjectorFadeOut();
            }
            StopRing();
        }

        public void TimeToSearch() {
            onProjectorGrown();
        }
    }
}

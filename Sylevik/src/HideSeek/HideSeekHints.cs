/*
 * Shows an on-screen arrow that points toward the hidden Lumpy nearest the seeker. LateUpdate runs
 * a timer that only advances while a search is active and hints are enabled: it waits
 * currentHintDelay, shows the hint for displayDuration, hides it, then waits delayBetweenHints
 * before the next one. A search start or any find resets the wait to delayAfterDiscovery. While
 * the hint shows, its anchor is clamped inside the viewport, either in a circle or a rectangle,
 * and turned toward the target when the target lies outside that area.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

using Sylevik.UI;
using Sylevik.Core.Extensions;

namespace HideSeek
{
    public class HideSeekHints : MonoBehaviour
    {
        public enum PositionType
        {
            Radial,
            Rectangle
        }
        public bool hintsEnabled;
        public PositionType positionType;
        /// <summary>
        /// Wait before the first hint after a search starts or after each find; delayBetweenHints
        /// applies only after a hint times out. With the defaults, the first hint comes 200 s into
        /// the search, shows for 15 s, and the next follows 15 s later.
        /// </summary>
        public float delayAfterDiscovery = 200.0f;
        public float delayBetweenHints = 15.0f;
        public float currentHintDelay { get; set; }
        public float displayDuration = 15.0f;
        public float elapsedTime { get; set; }
        public float yOffset = 1.0f;
        public float edgeOffset = 0.1f;
        public float zRotOffset;
        public Image lumpyColorIcon;
        public Image hintIcon;
        public bool showing{ get; set; }
        public FadeCanvasGroup canvasFader;
        public UnityEvent onShow;
        public Lumpy currentLumpy{ get; set; }
        public bool isSearchActive { get { return Lumpy.theChosenOne != null && Lumpy.theChosenOne.searching; } }

        RectTransform rectTransform;

        void OnEnable() {
            rectTransform = GetComponent<RectTransform>();
            Lumpy.onSearchBegin += OnSearchBegin;
            Lumpy.onLumpyFound += OnLumpyFound;
            ResetGameActions.onReset += OnGameReset;
        }

        void OnDisable() {
            Lumpy.onSearchBegin -= OnSearchBegin;
            Lumpy.onLumpyFound -= OnLumpyFound;
            ResetGameActions.onReset -= OnGameReset;
        }

        void LateUpdate()
        {
            // Clamped every frame so an inspector value stays in the 0 to 1 range that both clamp
            // methods use as a fraction of the viewport.
            edgeOffset = Mathf.Clamp( edgeOffset, 0.0f, 1.0f );
            if ( showing )
            {
                if ( currentLumpy != null )
                {
                    UpdateHintPosition();
                }
                // The hint still times out when no Lumpy was found to point at, because ShowHint
                // sets showing in that case too.
                elapsedTime += Time.deltaTime;
                if ( elapsedTime > displayDuration )
                {
                    ResetHint();
                    currentHintDelay = delayBetweenHints;
                }
            }
            else
            {
                if ( hintsEnabled && isSearchActive )
                {
                    elapsedTime += Time.deltaTime;
                    // elapsedTime is shared between the waiting and the showing phases; ShowHint
                    // and ResetHint zero it at each switch.
                    if ( elapsedTime > currentHintDelay )
                    {
                        ShowHint();
                        elapsedTime = 0.0f;
                    }
                }
            }
        }

        void OnSearchBegin()
        {
            ResetHint();
            currentHintDelay = delayAfterDiscovery;
        }

        void OnLumpyFound( Lumpy lumpy )
        {
            ResetHint();
            currentHintDelay = delayAfterDiscovery;
        }

        public void ResetHint()
        {
            elapsedTime = 0.0f;
            HideHint();
        }

        public void ShowHint()
        {
            showing = true;
            elapsedTime = 0.0f;
            UpdateCurrentLumpy();

            if ( currentLumpy != null )
            {
                UpdateHintPosition( true );

                canvasFader.FadeIn();
                onShow.Invoke();
            }
        }

        public void HideHint()
        {
            // This guard means FadeOut only runs for a hint that is actually showing.
            if ( !showing ) return;

            canvasFader.FadeOut();

            currentLumpy = null;
            showing = false;
        }

        public void UpdateCurrentLumpy()
        {
            currentLumpy = GetClosestHiddenLumpy();
            // Both icon colors are set only when lumpyColorIcon is assigned and the Lumpy has
            // appearance settings; hintIcon gets the face color blended 65% of the way toward
            // white.
            if ( currentLumpy != null && lumpyColorIcon != null )
            {
                var appearance = currentLumpy.GetComponent<LumpyAppearanceController>();
                if ( appearance != null && appearance.currentSettings != null )
                {
                    // set the hint color
                    hintIcon.color = Color.Lerp( appearance.currentSettings.hintFaceColor, Color.white, 0.65f );
                    // also set lumpy icon color
                    lumpyColorIcon.color = appearance.currentSettings.hintFaceColor;
                }
            }
        }

        void OnGameReset()
        {
            ResetHint();
        }

        /// <summary>
        /// One pass collects the hiding Lumpys and finds the seeker's position. It then returns the
        /// hidden Lumpy at the smallest straight-line distance, keeping the earlier one on ties, or
        /// null when none is hiding. If no non-hiding Lumpy is the chosen one, distances are
        /// measured from the world origin.
        /// </summary>
        Lumpy GetClosestHiddenLumpy()
        {
            var hidden = new List<Lumpy>();
            Vector3 currentSearcherPosition = Vector3.zero;
            foreach( Lumpy lumpy in Lumpy.all )
            {
                if ( lumpy.hiding )
                {
                    hidden.Add( lumpy );
                }
                else
                {
                    if ( lumpy.isTheChosenOne )
                    {
                        currentSearcherPosition = lumpy.transform.position;
                    }
                }
            }

            if ( hidden.Count > 0 )
            {
                float closestDistance = Vector3.Distance( currentSearcherPosition, hidden[0].transform.position );
                int closestIdx = 0;
                if ( hidden.Count > 1 )
                {
                    for ( int i = 1; i < hidden.Count; i++ )
                    {
                        if ( Vector3.Distance( currentSearcherPosition, hidden[i].transform.position ) < closestDistance )
                        {
                            closestDistance = Vector3.Distance( currentSearcherPosition, hidden[i].transform.position );
                            closestIdx = i;
                        }
                    }
                }

                return hidden[closestIdx];
            }

            return null;
        }

        public void UpdateHintPosition( bool snap = false )
        {
            // The target is raised yOffset above the Lumpy before being projected into viewport
            // space, where 0 to 1 spans the screen on each axis.
            Vector3 viewportPt = Camera.main.WorldToViewportPoint( currentLumpy.transform.position + Vector3.up * yOffset );
            Vector2 viewportPoint = new Vector2( viewportPt.x, viewportPt.y );
            Vector2 clampedPt;
            if ( positionType == PositionType.Radial )
            {
                clampedPt = ClampToRadialPoint( viewportPoint );
            }
            else
            {
                clampedPt = ClampToRectangularPoint( viewportPoint );
            }

            // Without snap, the anchor covers 12*deltaTime of the remaining gap each frame, about
            // 20% at 60 fps, so it eases toward the clamped point.
            if ( snap ) rectTransform.anchorMin = clampedPt;
            else rectTransform.anchorMin = Vector2.Lerp( rectTransform.anchorMin, clampedPt, 12.0f * Time.deltaTime );
            // Min and max anchors are kept equal so the rect sits at a single point.
            rectTransform.anchorMax = rectTransform.anchorMin;

            // calculate arrow rotation
            Vector2 diff = viewportPoint - clampedPt;
            float angle = 0.0f;
            float lerpSpeed = 6.0f;
            // A difference above this threshold means the point was clamped, so the target lies
            // outside the allowed area and the arrow turns toward it faster. Otherwise it eases
            // back to an angle of 0 plus zRotOffset.
            if ( diff.sqrMagnitude > 0.001f )
            {
                angle = diff.Angle() + 90.0f;
                lerpSpeed = 14.0f;
            }

            var rotation = Quaternion.Euler( 0, 0, angle + zRotOffset);
            if ( snap ) transform.localRotation = rotation;
            else transform.localRotation = Quaternion.Slerp( transform.localRotation, rotation, lerpSpeed * Time.deltaTime );
        }

        /// <summary>
        /// Maps 0..1 viewport coordinates to -1..1 around the centre, limits the length to 1 -
        /// 2*edgeOffset, then maps back. With edgeOffset 0.1, (1.5, 0.5) becomes (2, 0), is
        /// shortened to (0.8, 0) and returns as (0.9, 0.5).
        /// </summary>
        public Vector2 ClampToRadialPoint( Vector2 viewportPt )
        {
            viewportPt = viewportPt * 2.0f - Vector2.one;
            viewportPt = Vector2.ClampMagnitude( viewportPt, 1.0f - edgeOffset * 2.0f );
            viewportPt = ( viewportPt + Vector2.one ) / 2.0f;
            return viewportPt;
        }

        public Vector2 ClampToRectangularPoint( Vector2 viewportPt )
        {
            // Keeps the point edgeOffset inside each border; with 0.1, both axes are limited to
            // 0.1 to 0.9.
            Vector2 min = Vector2.zero + Vector2.one * edgeOffset;
            Vector2 max = Vector2.one - Vector2.one * edgeOffset;
            return Vector2Extensions.Clamp( viewportPt, min, max );
        }
    }
}

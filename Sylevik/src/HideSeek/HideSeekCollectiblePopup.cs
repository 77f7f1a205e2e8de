/*
 * Shows an animated popup with the icon prefab for a collected item type and plays its sound,
 * turning pickup off while it shows. After popupDisplayDuration the same clip plays backwards.
 * When that reverse play has run its length, the icon is destroyed and pickup is set back to
 * whether a search is still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace HideSeek
{
    public class HideSeekCollectiblePopup : MonoBehaviour
    {
        Animation animation;
        AudioSource audio;

        public List<GameObject> collectibles = new List<GameObject>();

        #region UnityMessages
        void Awake()
        {
            animation = GetComponent<Animation>();
            audio = GetComponent<AudioSource>();
        }
        #endregion

        #region Public API
        public void ShowPopup( CollectibleType type )
        {
            // The enum value indexes collectibles directly, so the list order must match the
            // CollectibleType numbering; a type past the end only logs a warning and shows
            // nothing.
            int idx = (int)type;
            if ( idx >= collectibles.Count )
            {
                Debug.LogWarning( "no icon prefab for CollectibleType: " + type, this );
                return;
            }

            var icon = Instantiate( collectibles[idx] ) as GameObject;
            icon.transform.SetParent( transform, false );

            // Speed and time are reset here because HidePopup leaves the clip at speed -1; without
            // this, the next popup would play in reverse.
            animation[animation.clip.name].speed = 1.0f;
            animation[animation.clip.name].time = 0.0f;
            animation.Play( animation.clip.name );

            audio.Play();
            HideSeekCollectible.isCollectible = false;

            StartCoroutine( DisplayCollectibleIcon( popupDisplayDuration ) );
        }

        public float popupDisplayDuration = 3.0f;

        public void HidePopup()
        {

            // play animation in reverse
            animation[animation.clip.name].speed = -1.0f;
            // Starting at the clip's end with speed -1 plays it backwards to its start.
            animation[animation.clip.name].time = animation[animation.clip.name].length;
            animation.Play( animation.clip.name );

            StartCoroutine( DeleteCollectibleIcon( animation[animation.clip.name].length ) );
        }
        #endregion

        #region Private Methods
        IEnumerator DisplayCollectibleIcon( float delay )
        {
            yield return new WaitForSeconds( delay );
            HidePopup();
        }

        IEnumerator DeleteCollectibleIcon( float delay )
        {
            yield return new WaitForSeconds( delay );
            // Back on only if a search still runs; a reset meanwhile leaves collecting off.
            HideSeekCollectible.isCollectible = Lumpy.IsSearchActive();
            if ( transform.childCount > 0 )
            {
                 GameObject.DestroyObject( transform.GetChild( 0 ).gameObject );
            }
        }
        #endregion
    }
}

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace HideSeek {
    /// <summary>
    /// switches the color of the image component on this gameobject using 
    /// data represented in the Unity inspector.  see UnityEvent's in the inspector
    /// as well as the LightColorSwitch component for params
    /// </summary>
    public class ImageColorSwitch : MonoBehaviour {
        /// <summary>
        /// A colour preset that an inspector event selects by name.
        /// </summary>
        [System.Serializable]
        public class NamedColor {
            public string name;
            public Color color;
        }

        #region public properties
        public NamedColor[] colors;
        #endregion

        #region public methods
        public void SetColor( string key ) {
            for ( int i = 0; i < colors.Length; i ++ ) {
                // Applies every entry whose name matches, so with duplicate names the last one
                // wins; an unknown key does nothing.
                if ( colors[i].name.Equals( key )) {
                    SetImageColor( colors[i] );
                }
            }
        }
        #endregion

        #region private methods
        void SetImageColor( NamedColor preset ) {
            var image = GetComponent<Image>();
            if ( image != null ) {
                image.color = preset.color;
            }
        }
        #endregion
    }
}

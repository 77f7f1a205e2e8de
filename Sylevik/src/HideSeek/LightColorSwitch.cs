using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace HideSeek {
    /// <summary>
    /// switches the color of the light component on this gameobject using 
    /// data represented in the Unity inspector.  see UnityEvent's in the inspector
    /// as well as the ImageColorSwitch component for params
    /// </summary>
    public class LightColorSwitch : MonoBehaviour {
        /// <summary>
        /// A light preset; enabled also switches the light on or off.
        /// </summary>
        [System.Serializable]
        public class NamedColor {
            public string name;
            public Color color;
            public bool enabled = true;
        }

        #region public properties
        public NamedColor[] colors;
        #endregion

        #region public methods
        public void SetColor( string key ) {
            for ( int i = 0; i < colors.Length; i ++ ) {
                // Applies every entry whose name matches, so with duplicate names the last one
                // wins; an unknown key changes nothing.
                if ( colors[i].name.Equals( key )) {
                    SetLightColor( colors[i] );
                }
            }
        }
        #endregion

        #region private methods
        void SetLightColor( NamedColor preset ) {
            var light = GetComponent<Light>();
            if ( light != null ) {
                light.color = preset.color;
                light.enabled = preset.enabled;
            }
        }
        #endregion
    }
}

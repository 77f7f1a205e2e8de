/*
 * Applies a named preset of ambient sky, equator and ground colors, together with the main
 * camera's background color.
 */
using System;
using UnityEngine;

namespace HideSeek
{
    public class SceneAmbientSettingsSwitch : MonoBehaviour
    {
        [Serializable]
        public class Settings
        {
            public string name;

            public Color skyColor;
            public Color equatorColor;
            public Color groundColor;
            public Color cameraColor;
        }

        public Settings[] colors;
        
        public void SetColor(string key)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                // Every preset whose name equals the key is applied in order, so the last
                // duplicate wins; an unknown key changes nothing.
                if (colors[i].name.Equals(key))
                {
                    SetSceneSettings(colors[i]);
                }
            }
        }

        void SetSceneSettings(Settings preset)
        {
            RenderSettings.ambientSkyColor = preset.skyColor;
            RenderSettings.ambientEquatorColor = preset.equatorColor;
            RenderSettings.ambientGroundColor = preset.groundColor;

            // Camera.main must exist when this runs.
            Camera.main.backgroundColor = preset.cameraColor;
        }
    }
}

/*
 * Finds the entry whose aspect is closest to the screen's width divided by its height and sends
 * its preset name to GoTo on every listed PresetsBase. It runs on Awake if runOnAwake is set, or
 * whenever Run is called.
 */
using UnityEngine;

namespace Sylevik.Presets
{
    public class AspectPresetController : MonoBehaviour
    {
        [System.Serializable]
        public class AspectPreset
        {
            public float aspect;
            public string preset;
        }

        public AspectPreset[] aspects;

        public PresetsBase[] presets;

        public bool runOnAwake = true;

        void Awake()
        {
            if (runOnAwake) Run();
        }

        public float aspect
        {
            get
            {
                // Both sizes are cast to float so the ratio keeps its fraction.
                return (float)Screen.width / (float)Screen.height;
            }
        }

        public void Run()
        {
            // If there are no items, exit
            if (aspects == null || aspects.Length == 0) return;

            // Example: entries at 1.33 and 1.78 on a 1920x1080 screen (aspect 1.778) select the
            // 1.78 entry.
            AspectPreset aspectPreset = GetNearestAspectPreset(aspect);

            // The presets array must be set; an empty one makes the call do nothing.
            for (int i = 0; i < presets.Length; i++)
            {
                presets[i].GoTo(aspectPreset.preset);
            }
        }

        private int GetIndexOfNearest(float aspect)
        {
            int foundIndex = 0;
            float foundDistance = float.MaxValue;

            for (int i = 0; i < aspects.Length; i++)
            {
                float distance = Mathf.Abs(aspects[i].aspect - aspect);
                // The strict comparison keeps the earlier entry when two are equally close.
                if (distance < foundDistance)
                {
                    foundDistance = distance;
                    foundIndex = i;
                }
            }

            return foundIndex;
        }

        private AspectPreset GetNearestAspectPreset(float aspect)
        {
            int index = GetIndexOfNearest(aspect);
            return aspects[index];
        }
    }
}

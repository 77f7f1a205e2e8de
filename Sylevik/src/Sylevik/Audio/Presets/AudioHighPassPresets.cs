/*
 * Drives an AudioHighPassFilter's cutoff from named presets using the base class's GoTo and
 * AnimateTo. On each enable it jumps to startPreset if one is set, then animates toward
 * autoTargetPreset if one is set. Awake fetches the filter, and Unity runs it before OnEnable, so
 * the filter is there when the presets start.
 */
using UnityEngine;
using Sylevik.Presets;
using Sylevik.Core;

namespace Sylevik.Audio.Presets
{
    public class AudioHighPassPresets : AudioPassPresetsBase
    {
        private AudioHighPassFilter filter;

        public string startPreset;
        public string autoTargetPreset;

        [SimpleArray]
        public AudioPassPreset[] presets;   

		public override float cutoffFrequency
		{
			get{ return filter.cutoffFrequency;}
			set{ filter.cutoffFrequency = value;}
		}

        public override Preset GetPreset(string name)
        {
            // Searches this component's own presets array through the base helper.
            return GetPreset(name, presets);
        }

        void Awake()
        {
            filter = GetComponent<AudioHighPassFilter>();
        }

		void OnEnable()
		{
			if (!string.IsNullOrEmpty(startPreset))
			{
				GoTo(startPreset); 
			}
			
			AutoTarget();
		}
		
		public void AutoTarget()
		{
			if (!string.IsNullOrEmpty(autoTargetPreset))
			{
				AnimateTo(autoTargetPreset);
			}
		}
    }
    
    
}

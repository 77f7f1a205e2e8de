/*
 * Drives an AudioLowPassFilter's cutoff from named presets in the same way as the high-pass
 * version, jumping to startPreset and then animating toward autoTargetPreset on each enable. Its
 * cutoff setter also turns the filter itself on or off around 22000 Hz.
 */
using UnityEngine;
using Sylevik.Presets;
using Sylevik.Core;

namespace Sylevik.Audio.Presets
{
    public class AudioLowPassPresets : AudioPassPresetsBase
    {
        private AudioLowPassFilter filter;

        public string startPreset;
        public string autoTargetPreset;

        [SimpleArray]
        public AudioPassPreset[] presets;   

		public override float cutoffFrequency
		{
			get{ return filter.cutoffFrequency;}
			set
			{
				// Values equal to the current cutoff change nothing, including the enabled state.
				if (value != filter.cutoffFrequency)
				{
					filter.cutoffFrequency = value;
					
					// At 22000 Hz or above the filter is disabled; e.g. animating from 5000 to
					// 22000 turns it off on arrival, and any later value below 22000 turns it back
					// on.
					if (filter.enabled && value >= 22000f)
					{
						filter.enabled = false;
					}
					else if (value < 22000f && !filter.enabled)
					{
						filter.enabled = true;
					}
				}
			}
		}

        public override Preset GetPreset(string name)
        {
            return GetPreset(name, presets);
        }

        void Awake()
        {
            filter = GetComponent<AudioLowPassFilter>();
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

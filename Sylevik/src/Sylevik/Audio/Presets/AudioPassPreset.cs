using UnityEngine;
using System.Collections;
using Sylevik.Presets;

namespace Sylevik.Audio.Presets
{
	/// <summary>
	/// Preset for lowpass and highpass filters. If light falloff
	/// is to be considered as well, it may be best to add that here as well.
	/// </summary>
	[System.Serializable]
	public class AudioPassPreset : Preset
	{
		public float cutoffFrequency;
	}


	/// <summary>
	/// Base class for controlling an instance's AudioLowPass/HighPass filter with
	/// a preset
	/// </summary>
	public abstract class AudioPassPresetsBase : InterpolatePresetsBase
	{
		public abstract float cutoffFrequency
		{
			get;
			set;
		}
		
		public override void GoTo(Sylevik.Presets.Preset preset)
		{
			AudioPassPreset passPreset = preset as AudioPassPreset;
			
			StopAllCoroutines();
			
			// Jumps straight to the preset's cutoff after stopping any running animation, so a
			// half-finished AnimateTo cannot overwrite it on a later frame.
			cutoffFrequency = passPreset.cutoffFrequency;
		}
		
		public override void AnimateTo(Sylevik.Presets.Preset preset)
		{
			// A zero or negative duration falls back to GoTo instead of starting a coroutine.
			if (animateDuration <= 0)
			{
				GoTo(preset);
				return;
			}
			
			AudioPassPreset passPreset = preset as AudioPassPreset;
			
			StopAllCoroutines();
			StartCoroutine(AnimateToCoroutine(passPreset));
		}
		
		protected IEnumerator AnimateToCoroutine(AudioPassPreset preset)
		{
			// The start is captured once, so each step lerps from the value at the moment the
			// animation began.
			float start = cutoffFrequency;
			
			foreach (float t in InterpolatedValue())
			{
				cutoffFrequency = Mathf.Lerp (start, preset.cutoffFrequency, t);
				yield return null;
			}
		}
	}
}

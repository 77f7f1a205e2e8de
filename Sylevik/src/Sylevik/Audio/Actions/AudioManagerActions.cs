/*
 * Inspector-callable wrappers that set the volume or the enabled state of the AudioManager group
 * named by audioGroup.
 */
using UnityEngine;

namespace Sylevik.Audio.Actions
{
	public class AudioManagerActions : MonoBehaviour
	{
		public string audioGroup = "Music";
		
		public void SetVolume(float volume)
		{
			// Each method does nothing outside play mode, so events fired while editing have no
			// effect.
			if (Application.isPlaying)
			{
				AudioManager.SetVolume(audioGroup, volume);
			}
		}
		
		public void Enable()
		{
			if (Application.isPlaying)
			{
				AudioManager.SetEnabled(audioGroup, true);
			}
		}
		
		public void Disable()
		{
			if (Application.isPlaying)
			{
				AudioManager.SetEnabled(audioGroup, false);
			}
		}
		
		public void SetEnabled(bool enabled)
		{
			if (Application.isPlaying)
			{
				AudioManager.SetEnabled(audioGroup, enabled);
			}
		}
	}
}

/*
 * Run plays soundEffect at a pitch picked at random from pitches, using the volume field only when
 * customVolume is set and 1 otherwise.
 */
using UnityEngine;

namespace Sylevik.Audio.Actions
{
	public class PlaySoundEffectRandomPitch : PlaySoundEffect
	{		
		public float[] pitches;

		[ContextMenu("Run")]
		public override void Run()
		{
			float volume = customVolume ? this.volume : 1f;
			float pitch = pitches[ Random.Range(0,pitches.Length) ];
			Play(soundEffect, volume, pitch);
		}
	}
}

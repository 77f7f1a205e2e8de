/*
 * FadeIn and FadeOut start a per-frame coroutine that lerps the CanvasGroup's alpha from wherever
 * it is now to 1 or 0 over duration seconds, then sets the target exactly.
 */
using System.Collections;
using UnityEngine;

namespace Sylevik.UI
{
	/// <summary>
	/// Fades its CanvasGroup's alpha in to 1 or out to 0 over a duration.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public class FadeCanvasGroup : MonoBehaviour
	{
		public float duration = 0.5f;

		public void FadeIn()
		{
			FadeTo(1f);
		}

		public void FadeOut()
		{
			FadeTo(0f);
		}

		void FadeTo(float target)
		{
			// A new fade stops the old one first, so two fades never fight; the new one starts
			// from the alpha the old one left.
			StopAllCoroutines();
			StartCoroutine(Fade(GetComponent<CanvasGroup>(), target));
		}

		IEnumerator Fade(CanvasGroup group, float target)
		{
			float start = group.alpha;
			for (float t = 0f; t < duration; t += Time.deltaTime)
			{
				group.alpha = Mathf.Lerp(start, target, t / duration);
				yield return null;
			}
			group.alpha = target;
		}
	}
}

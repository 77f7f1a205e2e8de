using System.Collections;
using UnityEngine;

namespace Sylevik.UI
{
	/// <summary>
	/// Slides a RectTransform between an off-screen and an on-screen position.
	/// onScreen is 0 when fully off screen and 1 when fully on screen.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class SlideRectTransform : MonoBehaviour
	{
		public Vector2 offScreenPosition;
		public Vector2 onScreenPosition;

		[Range(0f, 1f)]
		public float onScreen = 1f;

		public void SlideIn(float duration)
		{
			SlideTo(1f, duration);
		}

		public void SlideOut(float duration)
		{
			SlideTo(0f, duration);
		}

		void SlideTo(float target, float duration)
		{
			StopAllCoroutines();
			StartCoroutine(Slide(target, duration));
		}

		IEnumerator Slide(float target, float duration)
		{
			float start = onScreen;
			for (float t = 0f; t < duration; t += Time.deltaTime)
			{
				onScreen = Mathf.Lerp(start, target, t / duration);
				yield return null;
			}
			onScreen = target;
		}

		/// <summary>
		/// Places the RectTransform for the current onScreen value.
		/// </summary>
		public void Update()
		{
			((RectTransform)transform).anchoredPosition = Vector2.Lerp(offScreenPosition, onScreenPosition, onScreen);
		}
	}
}

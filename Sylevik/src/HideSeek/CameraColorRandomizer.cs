/*
 * Each interval picks a new color from the list, and every frame eases the camera background
 * toward it.
 */
using UnityEngine;

namespace HideSeek {
//=============================================================
/**
 * @brief Randomizes the camera's background color at intervals
 */
public class CameraColorRandomizer : MonoBehaviour {
	public Camera camera;
	public Color[] colors;
	public float interval = 1.0f;
	public float accel = 2.0f;

	private float timer;

	public Color currentColor {get;set;}

	public void Update(){
		if (camera != null) {
			timer += Time.deltaTime;
			if (timer >= interval) {
				timer = 0.0f;
				RandomizeColor();
			}

			camera.backgroundColor = Color.Lerp(camera.backgroundColor, currentColor, accel * Time.deltaTime);
		}
	}

	public void RandomizeColor(){
		if (colors.Length > 0) {
			// Up to five random draws look for a color other than the current one; if all five
			// match, as with a one-entry list, the last draw is kept.
			int i = 0, len = 5;
			Color newColor = currentColor;
			while (i < len) {
				newColor = colors [Random.Range (0, colors.Length)];
				if (newColor != currentColor) {
					break;
				}
				i++;
			}

			currentColor = newColor;
		}
	}
}}

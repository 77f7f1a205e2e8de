// Stand-in for the game's video-player plugin (a global VideoPlayer component, not Unity's
// UnityEngine.Video.VideoPlayer): video can't be played here, so Run only says what would play, and
// the screen mesh keeps the camera it is shown to.
using UnityEngine;

public class VideoPlayer : MonoBehaviour {
	[System.Serializable]
	public class ScreenMesh {
		public Camera camera;
	}

	public ScreenMesh screenMesh = new ScreenMesh();

	public void Run() { Debug.Log("VideoPlayer: playing " + name + " (no video output here)"); }
}

/*
 * Shows a video by building a fresh camera, instantiating the player prefab, starting it and
 * pointing its screen mesh at that camera. Activate returns both objects so that Deactivate
 * destroys exactly what it made.
 */
using UnityEngine;

public class GameSketchVideoScene:GameSketchScene
{
  public GameObject videoPlayer;

  public override GameObject[] Activate()
  {
    GameObject cameraObject = CreateVideoCamera();
    GameObject videoGameObj = GameObject.Instantiate(videoPlayer);
    VideoPlayer video = videoGameObj.GetComponent<VideoPlayer>();
    if(video!=null)
    {
      video.Run();
      video.screenMesh.camera = cameraObject.GetComponent<Camera>();
    }
    else
    {
      Debug.LogError("Video player prefab does not have a VideoPlayer component");
    }
    // Both objects are returned even when the VideoPlayer is missing, so Deactivate still removes
    // them.
    GameObject[] objects = new GameObject[2];
    objects[0] = cameraObject;
    objects[1] = videoGameObj;
    return objects;
  }

  public override void Deactivate(GameObject[] objects)
  {
    foreach(GameObject go in objects)
    {
      GameObject.Destroy(go);
    }
  }

  public GameObject CreateVideoCamera()
  {
    GameObject cameraObject = new GameObject("VideoCamera");
    cameraObject.AddComponent<Camera>();
    cameraObject.AddComponent<AudioListener>();
    // The MainCamera tag lets Camera.main find this camera while the video runs.
    cameraObject.tag="MainCamera";
    return cameraObject;
  }
}

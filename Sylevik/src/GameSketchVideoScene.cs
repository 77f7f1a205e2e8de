using UnityEngine;

public class GameSketchVideoScene:GameSketchScene
{
  public GameObject videoPlayer;

  public override GameObject[] Activate()
  {
    // The camera is created before the player so the player's screen mesh can be bound to it right
    // after Run.
    GameObject device = CreateVideoCamera();
    GameObject videoGameObj = GameObject.Instantiate(videoPlayer) as GameObject;
    VideoPlayer video = videoGameObj.GetComponent<VideoPlayer>();
    if(video!=null)
    {
      video.Run();
      video.screenMesh.camera = device.GetComponent<Camera>();
    }
    else
    {
      Debug.LogError("Video player prefab does not have a VideoPlayer component");
    }
    // Order matters for Deactivate only in that both objects are destroyed; the camera is index 0,
    // the player index 1.
    GameObject[] objects = new GameObject[2];
    objects[0] = device;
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
    GameObject device = new GameObject("VideoCamera");
    device.AddComponent<Camera>();
    device.AddComponent<AudioListener>();
    // Tagging it MainCamera makes Camera.main resolve to this camera while the step is active.
    device.tag="MainCamera";
    return device;
  }
}

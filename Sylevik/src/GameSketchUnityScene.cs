/*
 * Puts a named scene on screen by asking the SceneManager from Locator to load it. Activate only
 * starts the load and returns null, so Deactivate finds every loaded scene with that name and
 * destroys it instead of using the array.
 */
using UnityEngine;
using Sylevik.Core;
using Sylevik.Scenes;

public class GameSketchUnityScene:GameSketchScene
{
  public string sceneName;
  public bool additive=true;
  public bool async=true;

  protected SceneManager sceneManager
  {
    get {return Locator.Get<SceneManager>();}
  }

  public override GameObject[] Activate()
  {
    sceneManager.LoadScene(sceneName,additive,async,null);
    return null;
  }

  public override void Deactivate(GameObject[] objects)
  {
    ManagedScene[] scenes = sceneManager.GetScenes(sceneName);
    for(int i=0;i<scenes.Length;i++)
    {
      GameObject.DestroyImmediate(scenes[i].gameObject);
    }
  }
}

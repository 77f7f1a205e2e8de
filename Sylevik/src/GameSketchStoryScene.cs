/*
 * Node content that plays a storyboard prefab with its own camera. While it is active, any
 * StoryboardSequence finish raises the "SceneFinished" named interaction on the player.
 */
using UnityEngine;
using Sylevik.Core;

public class GameSketchStoryScene:GameSketchScene
{
	public GameObject sequence;
	public ResourceProxy sequenceProxy;

	/// <summary>
	/// A direct prefab reference wins; otherwise the prefab is loaded through the proxy, which
	/// Deactivate unloads.
	/// </summary>
	protected GameObject _sequencePrefab { get { return sequence != null ? sequence : sequenceProxy.Load<GameObject>(); } }

	public override GameObject[] Activate()
	{
		// onFinish is static, so every active story scene hears every sequence finish until
		// Deactivate unsubscribes it.
		StoryboardSequence.onFinish += Finish;

		GameObject camera = CreateStoryCamera();
		GameObject instance = GameObject.Instantiate(_sequencePrefab);
		StoryboardSequence seq = instance.GetComponent<StoryboardSequence>();
		if(seq != null) seq.StartSequence();
		else Debug.LogWarning("Sequence prefab does not have StoryboardSequence component");

		return new GameObject[] { camera, instance };
	}

	public override void Deactivate(GameObject[] objects)
	{
		StoryboardSequence.onFinish -= Finish;

		foreach(GameObject go in objects) GameObject.Destroy(go);

		if(sequenceProxy != null) sequenceProxy.Unload();
	}

	void Finish(StoryboardSequence seq)
	{
		GameSketchPlayer.TriggerInteraction("SceneFinished");
	}

	public GameObject CreateStoryCamera()
	{
		var cameraObject = new GameObject("StoryCamera");
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<AudioListener>();

		// The tag makes Camera.main return this camera, which GameSketchPlayer's gizmo drawing
		// relies on.
		cameraObject.tag = "MainCamera";

		return cameraObject;
	}
}

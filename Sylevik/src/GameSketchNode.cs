/*
 * A graph node that pairs an optional scene with its interactions. It finds named interactions,
 * and can create them, by name, and it forwards activation and deactivation to the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSketchNode:NodeEditorNode
{
	public GameSketchScene			scene;
	public List<GameSketchNamespace.Interaction> interactions = new List<GameSketchNamespace.Interaction>();

	/// <summary>
	/// Builds a new list on every read, so changes to it don't affect interactions.
	/// </summary>
	public List<GameSketchNamespace.Interaction> NamedInteractions
	{
		get
		{
			List<GameSketchNamespace.Interaction> list = new List<GameSketchNamespace.Interaction>();
			foreach(var i in interactions) {
				if (i.type == GameSketchNamespace.Interaction.Type.Named)
					list.Add(i);
			}
			return list;
		}
	}

	public GameSketchNamespace.Interaction this[string name] { get { return GetNamedInteraction(name, false); } }
	/// <summary>
	/// Returns the first named interaction with this name. With create set, a missing one is
	/// appended and returned; otherwise the result is null.
	/// </summary>
	public GameSketchNamespace.Interaction GetNamedInteraction(string name, bool create = false)
	{
		foreach(var interaction in interactions) {
			if (interaction.type == GameSketchNamespace.Interaction.Type.Named && interaction.name.Equals(name))
				return interaction;
		}

		if (create) {
			var i = new GameSketchNamespace.Interaction();
			i.type = GameSketchNamespace.Interaction.Type.Named;
			i.name = name;
			interactions.Add(i);

			return i;
		}

		return null;
	}

	public void DeleteNamedInteraction(string name)
	{
		GameSketchNamespace.Interaction interaction = this[name];
		if(interaction != null && interactions.Contains(interaction)) {
			interactions.Remove(interaction);
		}
	}

	public GameObject[] Activate()
	{
		if (scene != null) return scene.Activate();
		return null;
	}

	public void Deactivate(GameObject[] objects)
	{
		if (scene != null) scene.Deactivate(objects);
		// Runs even when there is no scene, unloading assets that nothing references any more.
		Resources.UnloadUnusedAssets();
	}
}

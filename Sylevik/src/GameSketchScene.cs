/*
 * Base for node content: Activate returns the objects it creates, and they are later handed back
 * to Deactivate to clean up.
 */
using UnityEngine;
using Sylevik.Core;

public abstract class GameSketchScene:ScriptableObject
{
	public abstract GameObject[] Activate();

	public abstract void Deactivate(GameObject[] objects);
}

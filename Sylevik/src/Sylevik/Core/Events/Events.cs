/*
 * Serializable UnityEvent subclasses taking one float, bool, string, Vector2, Vector3 or
 * GameObject argument, so events of these types can be saved and wired in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Sylevik.Core.Events
{
	[Serializable] public class FloatEvent : UnityEvent<float> {}
	[Serializable] public class BoolEvent : UnityEvent<bool> {}
	[Serializable] public class StringEvent : UnityEvent<string> {}
	[Serializable] public class Vector2Event : UnityEvent<Vector2> {}
	[Serializable] public class Vector3Event : UnityEvent<Vector3> {}
	[Serializable] public class GameObjectEvent : UnityEvent<GameObject> {}
}

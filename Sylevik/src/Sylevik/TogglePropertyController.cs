/*
 * Sets a bool property, found by name through reflection on every toggle, on a target object to
 * match the toggle's state. Without an assigned target it finds the first scene object of the type
 * named in typeString and keeps it as the target for later toggles.
 */
#region using

using System;
using System.Reflection;

using UnityEngine;

#endregion

namespace Sylevik
{
	public class TogglePropertyController : ToggleControllerBase
	{
		public string propertyString;

		public UnityEngine.Object target;
		public string typeString;

		public BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Instance;

		protected override void OnToggle(bool state)
		{
			Type type;
			if (target == null)
			{
				type = Type.GetType (typeString);
				target = FindObjectOfType (type);
			}
			else
			{
				type = target.GetType ();
			}

			if (target == null)
			{
				Debug.LogWarning ("There is no object of type " + typeString);
				
				return;
			}

			var property = type.GetProperty (propertyString, bindingFlags);
			// Only a writable property of type bool is set; any other type, or a missing property,
			// just logs a warning.
			if (property != null && property.CanWrite)
			{
				var propertyType = property.PropertyType;

				if (propertyType == typeof(bool))
				{
					property.SetValue (target, state, null);
				}
				else
				{
					Debug.LogWarning (propertyString + " is a" + propertyType.ToString () + ", must be a bool");
				}
			}
			else
			{
				Debug.LogWarning (propertyString + " does not exist");
			}
		}
	}
}

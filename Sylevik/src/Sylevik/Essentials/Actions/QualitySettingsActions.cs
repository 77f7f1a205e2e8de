/*
 * Switches Unity's quality level by name, using the first level whose name matches exactly, case
 * included, and doing nothing if none does.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Sylevik.Essentials.Actions
{
	public class QualitySettingsActions : MonoBehaviour
	{
		public bool applyExpensiveChanges = true;

		public void SetQualityLevel(string name)
		{
			// The one-argument form takes applyExpensiveChanges from the component's field.
			SetQualityLevel(name, applyExpensiveChanges);
		}

		public static void SetQualityLevel(string name, bool applyExpensiveChanges)
		{
			for (var i = 0; i < QualitySettings.names.Length; i++)
			{
				if (QualitySettings.names[i].Equals(name))
				{
					QualitySettings.SetQualityLevel(i, applyExpensiveChanges);

					return;
				}
			}
		}
	}
}

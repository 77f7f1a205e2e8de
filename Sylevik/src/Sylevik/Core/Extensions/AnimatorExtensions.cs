/*
 * Looks up Animator layers by name. GetLayerIndexForName scans the layers in order and returns the
 * first match or -1, and SetLayerWeight uses it, logging an error with the animator as context
 * when no layer has that name.
 */
using UnityEngine;

namespace Sylevik.Core.Extensions
{
	public static class AnimatorExtensions
	{
		public static int GetLayerIndexForName(this Animator animator, string layerName)
		{
			for (int i = 0; i < animator.layerCount; i++)
			{
				if (animator.GetLayerName(i) == layerName)
				{
					return i;
				}
			}
			
			return -1;
		}

		public static void SetLayerWeight( this Animator animator, string layerName, float layerWeight )
		{
			// Names are compared exactly, so a difference in case gives -1.
			int layerIndex = animator.GetLayerIndexForName( layerName );
			if (layerIndex >= 0)
			{
				animator.SetLayerWeight( layerIndex, layerWeight );
			}
			else
			{
				Debug.LogError( "No layer with name '"+layerName+"' found.", animator );
			}
		}

	}
}

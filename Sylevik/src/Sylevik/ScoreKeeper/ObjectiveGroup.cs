/*
 * Combines child objectives into one objective that passes when all of them pass or when any one
 * does, according to its mode. Listen subscribes each child to the score keeper and re-raises any
 * child's completion event as the group's own. Nested groups therefore pass events up to the
 * achievement at the top, and StopListening undoes both steps. Progress is a weighted average of
 * the children in All mode and the best child's progress in Any mode.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sylevik.ScoreKeeper 
{
	public class ObjectiveGroup : IObjective
	{
		public enum Mode {
			All, Any
		}

		private List<IObjective> objectives;
		private Mode mode;

		private float completionWeight = 1f;
		public float CompletionWeight { get { return completionWeight; } }

		public event OnObjectiveCompleted onCompleted = (IObjective a) => {};

		public ObjectiveGroup (Mode mode, List<IObjective> objectives, float completionWeight) 
		{
			this.mode = mode;
			// The list is copied, so later changes to the caller's list leave the group unchanged.
			this.objectives = new List<IObjective>(objectives);
			this.completionWeight = completionWeight;
		}

		public void Listen (ScoreKeeperBase scoreKeeper) 
		{
			for (int i = 0; i < objectives.Count; i++) 
			{
				var objective = objectives[i];
				objective.Listen(scoreKeeper);
				objective.onCompleted += SendCompletionUpward;
			}
		}

		private void SendCompletionUpward (IObjective objective) 
		{
			onCompleted(this);
		}
		
		public void StopListening (ScoreKeeperBase scoreKeeper) 
		{
			for (int i = 0; i < objectives.Count; i++) 
			{
				var objective = objectives[i];
				objective.StopListening(scoreKeeper);
				objective.onCompleted -= SendCompletionUpward;
			}
		}
		
		public bool Check () 
		{
			return Check(null);
		}

		public bool Check(VariantDictionary dictionary) 
		{
			if (mode == Mode.All) 
			{
				bool check = true;
				for (int i = 0; i < objectives.Count; i++) 
				{
					var objective = objectives[i];
					// The &= runs every child's check. An empty All group passes.
					check &= objective.Check(dictionary);
				}

				return check;

			} else {
				// Any mode returns at the first passing child. An empty Any group fails.
				for (int i = 0; i < objectives.Count; i++) 
				{
					var objective = objectives[i];
					Debug.Log("Checking...");
					if (objective.Check(dictionary)) 
					{
						Debug.Log("Bingo");
						return true;
					}
				}
				return false;
			}
		}

		public float GetPercentComplete(VariantDictionary dictionary) 
		{
			float totalWeight = 0f;
			float partialCompletion = 0f;
			if (mode == Mode.All) 
			{
				//Weight precalculation
				foreach (IObjective obj in objectives) 
				{
					totalWeight += obj.CompletionWeight; 
				}
			
				foreach(IObjective obj in objectives) 
				{
					// For example, weights 2 and 2 with progress 1.0 and 0 give 0.5. An empty All
					// group reports 0 even though its Check passes.
					partialCompletion += obj.GetPercentComplete(dictionary) * (obj.CompletionWeight / totalWeight);
				}
				
				return partialCompletion;

			} else {
				//Just find the highest
				for (int i = 0; i < objectives.Count; i++) 
				{
					var objective = objectives[i];
					// Starts from 0, so an empty Any group reports 0.
					partialCompletion = Mathf.Max(partialCompletion, objective.GetPercentComplete(dictionary));
				}
				return partialCompletion;
			}
		}

	}
}

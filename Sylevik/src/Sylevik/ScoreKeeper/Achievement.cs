/*
 * Decides whether every objective built from the serialized definitions is met against a score
 * keeper's data, and raises onAchieved the first time they are. Setup must run first: it keeps the
 * score keeper and builds one objective per definition. With autoCheck it also calls
 * EnableAutoCheck, which subscribes each objective so that any completion event re-tests the whole
 * set. GetPercentComplete gives a weighted average of the objectives' progress.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sylevik.ScoreKeeper 
{
	public class Achievement : ScriptableObject 
	{
		public delegate void OnAchieved(Achievement achievement);
		public event OnAchieved onAchieved = (Achievement a) => {};
		
		public string identifier;
		
		[System.NonSerialized]
		private bool _achieved;
		public bool Achieved { get { return _achieved; } }
		
		public List<ObjectiveDefinition> objectives;
		private List<IObjective> _objectives;
		
		private ScoreKeeperBase scoreKeeper;
		
		public bool reportsPartialCompletion;
		
		
		
		public void Setup(ScoreKeeperBase scoreKeeper)
		{
			Setup(scoreKeeper, false);
		}
		
		public void Setup(ScoreKeeperBase scoreKeeper, bool autoCheck) 
		{
			this.scoreKeeper = scoreKeeper;
			
			//Setup objectives
			_objectives = new List<IObjective>(objectives.Count);
			foreach (ObjectiveDefinition def in objectives) 
			{
				IObjective objective = def.Build();
				_objectives.Add(objective);
			}
			
			if (autoCheck) 
			{
				EnableAutoCheck();
			}
		}
	
		public void EnableAutoCheck() 
		{
			if (_objectives == null) 
			{
				return;
			}
		
			foreach (IObjective obj in _objectives) 
			{
				obj.Listen(this.scoreKeeper);
				obj.onCompleted += DoAutoCheck;
			}
		}
		
		/// <summary>
		/// Needs Setup to have built the objectives, since this loop has no null check as
		/// EnableAutoCheck does.
		/// </summary>
		public void DisconnectAutoChecks () {
			foreach (IObjective obj in _objectives) 
			{
				obj.StopListening(this.scoreKeeper);
				obj.onCompleted -= DoAutoCheck;
			}
		}
		
		private void DoAutoCheck (IObjective obj) 
		{
			Test();
		}
		
		private bool Check () 
		{
			bool achieved = true;
			foreach (IObjective obj in _objectives) 
			{
				// The &= runs every objective's check instead of stopping at the first failure. An
				// empty objective list counts as achieved.
				achieved &= obj.Check(this.scoreKeeper.Data);
			}
			return achieved;
		}
		
		public void Test () 
		{
			// Nothing here resets _achieved, so onAchieved fires at most once per instance.
			if (!_achieved && Check()) 
			{
				_achieved = true;
				onAchieved(this);
			}
		}
		
		public float GetPercentComplete ()
		{
			if (_achieved) 
			{
				return 1f;
			}
		
			float totalWeight = 0f;
			float percentComplete = 0f;
			//Weight pre-calculation
			foreach (IObjective obj in _objectives) 
			{
				totalWeight += obj.CompletionWeight; 
			}
			
			foreach(IObjective obj in _objectives) 
			{
				// Each objective counts in proportion to its weight: weights 1 and 3 with progress
				// 1.0 and 0.5 give 0.25 + 0.375 = 0.625. With no objectives both loops add nothing
				// and the result is 0.
				percentComplete += obj.GetPercentComplete(scoreKeeper.Data) * (obj.CompletionWeight / totalWeight);
			}
			
			return percentComplete;
		}
	}
}

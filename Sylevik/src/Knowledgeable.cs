using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A Knowledgable is a class that interfaces a KnowledgeBase with gameplay. This
/// base implementation will automatically resolve fact names to properties defined
/// on its targets. This is the default mechanism by which the designers can define the
/// rules of the game.
/// </summary>

public class Knowledgeable : MonoBehaviour {
	
	public List<KnowledgeBase> knowledgeBases;
	public List<UnityEngine.Object> targets;
	
	void OnEnable(){
		foreach (KnowledgeBase knowledgeBase in knowledgeBases) {
			if(knowledgeBase.isLocalized){
				foreach (Fact fact in knowledgeBase.facts) {
					fact.onSetLocalFact += OnSetFact;
				}
			}
			else{
				Fact.onSetFact += OnSetFact;
			}
		}
	}
	
	void OnDisable(){
		foreach ( KnowledgeBase knowledgeBase in knowledgeBases ) {
			if(knowledgeBase.isLocalized){
				foreach (Fact fact in knowledgeBase.facts) {
					fact.onSetLocalFact -= OnSetFact;
				}
			}
			else{
				Fact.onSetFact -= OnSetFact;
			}
		}
	}
	
	void Start(){
		foreach(KnowledgeBase kb in knowledgeBases){
			foreach(Fact f in kb.facts){
				OnSetFact(f);
			}
		}
	}

	public virtual void OnSetFact(Fact fact){
		foreach ( KnowledgeBase knowledgeBase in knowledgeBases ) {
			if (!knowledgeBase.facts.Contains(fact)) {
				continue;
			}
			foreach( UnityEngine.Object target in targets ){
				PropertyInfo pi = target.GetType().GetProperty(fact.key, BindingFlags.Instance | BindingFlags.Public);
			
				if (pi != null && pi.CanWrite)
				{
					Type t = pi.PropertyType;
					if (t == typeof(string)){
						pi.SetValue(target, fact.strVal, null);
					}
					else if(t == typeof(int)){
						pi.SetValue(target, (int)fact.val, null);
					}
					else if(t == typeof(bool)){
						pi.SetValue(target, (fact.val == 1), null);
					}
					else if (t == typeof(float)){
						pi.SetValue(target, fact.val, null);
					}
					else{
						Debug.LogWarning("invalid property for " + fact.key);
						continue;
					}
				}
			}
			
			break;
			
		}
	}
}

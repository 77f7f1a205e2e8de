/*
 * Pushes a changed Fact onto public writable properties of chosen targets through reflection. A
 * dotted key names both a scope, matched against keys, and a property, and the LocalKnowledgeBase
 * component's knowledge base can be included as a target.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A Knowledgable like Knowledgable, but can optionally include a LocalKnowledgeBase
/// and map Facts with dot syntax to properties on various script instances.
/// </summary>

public class KnowledgeableScoped : Knowledgeable {
    
	public bool includeLocalKnowledgeBase = true; // adds components KB to KTs
	
    public List<string> keys; // keys corresponding to targets
	public bool showTargets;
	public int targetsSize;
	
	public override void OnSetFact( Fact fact ){
		string scope;
		List<UnityEngine.Object> filteredTargets;
		string propName;
		
		// The key is split at the last dot, so "Enemy.Health.max" gives scope "Enemy.Health" and
		// property "max". A key without a dot is written to every target.
		if ( fact.key.Contains( "." ) ){
			propName = fact.key.Substring( fact.key.LastIndexOf( '.' ) + 1 );
			scope = fact.key.Substring( 0, fact.key.LastIndexOf( '.' ) );
			// keys and targets are parallel lists: each index whose key equals the scope selects
			// the target at that same index, so one scope can select several targets.
			filteredTargets = keys
				.Select( ( s, i ) => new { i, s } )
				.Where( t => t.s == scope )
				.Select( t => targets[t.i] )
				.ToList();
		}
		else{
			propName = fact.key;
			filteredTargets = new List<UnityEngine.Object>( targets );
		}

		// The local knowledge base is inserted first, so it is written before the other targets.
		if ( includeLocalKnowledgeBase ) {
			LocalKnowledgeBase lkb = GetComponent<LocalKnowledgeBase>();
			if ( lkb != null ) { filteredTargets.Insert(0, lkb.knowledgeBase ); }
		}
		
		// The writes are repeated once per listed knowledge base, and an empty list writes
		// nothing. No check is made on which knowledge base holds the fact.
		for(int i = 0; i < knowledgeBases.Count; i++){
			foreach( UnityEngine.Object target in filteredTargets ){
				System.Reflection.PropertyInfo pi = target.GetType().GetProperty(propName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
			
				if (pi != null && pi.CanWrite)
				{
					System.Type t = pi.PropertyType;
					// An int property gets val truncated toward zero (2.9 becomes 2), and a bool
					// property is true only when val is exactly 1.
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
					}
				}
			}
		}
	}
}

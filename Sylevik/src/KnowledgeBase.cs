using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Sylevik.Core.Extensions;

/// <summary>
/// A Knowledge Base is a collection of facts. Each Knowledge Base can
/// be linked to a script (Knowledgeable, or KnowledgeableScoped are the most common
/// components to do this with) which allows it to be aware of the game world and
/// recieve events when Facts within it change. Local Knowledge Bases are not registered
/// with the global set of Knowledge Bases.
/// </summary>

public class KnowledgeBase : ScriptableObject {
    
    #region VARS
    
    // holds default value for facts so we don't need to rebuild saved knowledge bases
    public List<Fact> defaultFacts = new List<Fact>();

    // List of all the facts
    public List<Fact> facts = new List<Fact>();

    // keep track of all the KB's, so localized kbs can preempt global kbs.
    public static HashSet<KnowledgeBase> knowledgeBases = new HashSet<KnowledgeBase>();

    // Localized KBs are not added to the knowledgeBases list.
    public bool _isLocalized;
    public bool isLocalized{
        get {
            return _isLocalized;
        }
        set {
            _isLocalized = value;
            foreach(Fact f in facts){
                f.isLocalized = value;
            }
            if(_isLocalized){
                knowledgeBases.Remove(this);
            }
            else
            {
                knowledgeBases.Add(this);
            }
        }
    }   
    #endregion VARS
    
    #region INTERNAL

    public void OnEnable() {
        if(_isLocalized){
            knowledgeBases.Remove(this);
        }
        else
        {
            knowledgeBases.Add(this);
        }
    }

    public void AddFact(Fact fact) {
        fact.isLocalized = isLocalized;
        facts.Add(fact);
        Sort();
    }

    public void Sort() {
        facts.Sort( delegate(Fact x, Fact y) {
            return x.key.CompareTo(y.key);
        });
    }
    
    public void RemoveFact(int i) {
        facts.RemoveAt(i);
    }

    public void RemoveFact(string key) {
        Fact fact = GetFact(key);
        if(fact != null) {
            facts.Remove(fact);
        }
    }

    public Fact GetFact(int i) {
        return facts[i];
    }

    public Fact GetFact(string key) {
        return facts.Find(delegate(Fact fact) {
            return fact.key.Equals(key);
        });
    }

    public float GetFactValue(string key) {
        Fact f = GetFact(key);
        if(f != null) {
            return f.val;
        }
        Debug.LogError("No fact found with key " + key);
        return 0;
    }

    public string GetFactStringValue(string key) {
        Fact f = GetFact(key);
        if(f != null) {
            return f.strVal;
        }
        Debug.LogError("No fact found with key " + key);
        return string.Empty;
    }

    public void SetFact(string key, string val, bool sendEvent = false) {
        Fact fact = GetFact(key);
        if(fact == null) {
            fact = new Fact();
            fact.key = key;
            AddFact(fact);
        }
        fact.SetFact(val, Fact.WriteTypes.Set,sendEvent);
    }

    public void SetFact(string key, float val, Fact.WriteTypes writeType = Fact.WriteTypes.Set, bool sendEvent = false) {
        Fact fact = GetFact(key);
        if(fact == null) {
            fact = new Fact();
            fact.key = key;
            AddFact(fact);
        }
        fact.SetFact(val.ToString(), writeType, sendEvent);
    }

    public int FactCount() {
        return facts.Count;
    }
	#endregion        
    #region PERSIST
    
    // Saves all the default Fact values to defaultFacts
    public void SaveDefault() {
        defaultFacts = this.facts.DeepClone();
    }
    
    // Loads the default Fact values. Called by the KnowledgeManager.
    public void LoadDefault() {
        facts = this.defaultFacts.DeepClone();
    }
    
    public void SaveToPlayerPrefs() {
        foreach(Fact f in facts) {
            string k = f.key;
            if(this.isLocalized){
                k = this.name + "." + k;
            }
            PlayerPrefs.SetString(k, f.strVal);
        }
        PlayerPrefs.Save();
    }

    public void LoadFromPlayerPrefs() {
        foreach(Fact f in facts) {
            string k = f.key;
            if(this.isLocalized){
                k = this.name + "." + k;
            }
            f.SetFact(PlayerPrefs.GetString(k), Fact.WriteTypes.Set);
        }
    }
    #endregion PERSIST
    #region KNOWLEDGE BASE STRING METHODS
    
    // Replaces all keywords in a string with their Fact Values. This function
    // not static and only replaces keywords found in this instance of the class. This 
    // is to allow for localization. In most cases, the more convenient ReplaceStringWithAllFacts
    // should be used to search through all registered Knowledge Bases.
    public string ReplaceStringWithFacts(string str){
        string result = str;
        string[] parts = str.Split(new char[] {' ','(',')','+','-','*','/','[',']','>','=','<','.',','});
        
        if(result.Contains("random")){
            result = result.Replace("random", UnityEngine.Random.Range(0f,1f).ToString());
        }
        
        foreach(string part in parts){
          Fact f = facts.Find(delegate(Fact fact) { return fact.key.Trim().Equals(part.Trim()); });
          if(f != null){
            // Only whole tokens are replaced, never the key's text inside a longer token: the key
            // must stand between separators like those the string is split on, or at either end.
            const string separator = @"[\s()+*/\[\]>=<.,-]";
            result = Regex.Replace(result, "(?<=^|" + separator + ")" + Regex.Escape(part.Trim()) + "(?=$|" + separator + ")", f.strVal.Replace("$", "$$"));
          }
        }
        return result;
    }
    
    // Replaces all keywords with fact values, searching through all Knowledge Bases currently active
    public static string ReplaceStringWithAllFacts(string str){
        string result = str;
        
        foreach(KnowledgeBase kb in knowledgeBases){
            result = kb.ReplaceStringWithFacts(result);
        }
        return result;
    }
    
    // Tests this KnowledgeBase against a RuleSet and responds with the best matching rule, if any.
    public Response Query(RuleSet ruleSet){
        Sort();
        ruleSet.Sort();
        Rule match = ruleSet.GetBestMatch(this);
        
        if(match != null) {
            return match.responseSet.Respond(this);
        }
        
        return null;
    }
    #endregion KNOWLEDGE BASE STRING METHODS
}

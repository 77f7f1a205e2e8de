using UnityEngine;

/// <summary>
/// A LocalKnowledgeBase serves as an instance-specific knowledgebase, and can be mixed with
/// global fact bases. It serves a similar role to static vs instance methods. When a local sas fact 
/// conflicts with a global fact, the local is used, based on the order of the arrays sent to query.
/// </summary>

public class LocalKnowledgeBase : MonoBehaviour {
    KnowledgeBase _knowledgeBase;
    
    public KnowledgeBase knowledgeBase{
        get {
            if(_knowledgeBase == null) {
                _knowledgeBase = ScriptableObject.CreateInstance<KnowledgeBase>();
                _knowledgeBase.isLocalized = true;
            }
            return _knowledgeBase;
        }
        set {
            _knowledgeBase = value;
        }
    }
            
    void OnEnable(){
        knowledgeBase = ScriptableObject.CreateInstance(typeof(KnowledgeBase)) as KnowledgeBase;
        knowledgeBase.isLocalized = true;
    }

    void OnDisable() {
        Destroy(knowledgeBase);
    }
}

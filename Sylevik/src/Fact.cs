using System;
using UnityEngine;

/// <summary>
/// A Fact is a statement about the game world. It takes the 
/// form of bool, int, or float, but they are stored as floats. Bools are 0 for false,
/// 1 for true. Text values are stored as their hash code.
/// 
/// Facts are held in Knowledge Bases. Queries are built using Criteria.
/// Criterion tests if a given fact is between a min and max.
/// 
/// </summary>

[Serializable]
public class Fact
{
	public enum WriteTypes
	{
		Set,
        Add,
        Subtract,
        Multiply,
        Divide

    }
    public string key = "default";
    
    // The visual representation of the the Fact. Use SetFact to change this.
    public string strVal = "0";
    
    // The numerical value of the fact. All comparisons in Criterion use this field
    // directly. Use SetFact to alter.
    public float val;
    
    // If this Fact is localized (a member of a Local Knowledge Base), SetFact sends
    // the onSetLocalFact event of this instance. If it's not local, SetFact sends
    // the static onSetFact event.
    public bool isLocalized;
	public WriteTypes writeType = WriteTypes.Set;

    public delegate void OnSetFact(Fact fact);
    
    // Non-local Facts broadcast this event when they are set with sendEvent while playing.
    public static event OnSetFact onSetFact = delegate { };
    
    // Every Local Fact has this event, which is used by Knowledgeables. They must be added on a per-Fact level
    // since Local Knowledge Bases are created on an instance basis, and therefore the event must be
    // added on an instance basis.
    public event OnSetFact onSetLocalFact = delegate { };

    public void SetFact(string s, WriteTypes w = WriteTypes.Set, bool sendEvent = false){
		float temp;
		try{
			temp = (float)EvaluateString.Evaluate(s.Trim());
			switch(w) {
				case WriteTypes.Set:
					val = temp;
                    break;
                case WriteTypes.Add:
					val += temp;
					break;
				case WriteTypes.Subtract:
					val -= temp;
					break;
				case WriteTypes.Multiply:
					val *= temp;
					break;
				case WriteTypes.Divide:
					if(temp == 0) {
                        val = Mathf.Infinity;
                    } else {
                        val /= temp;
                    }
					break;
			};
			strVal = val.ToString();
		}
		catch{
			if(w != WriteTypes.Set){
				Debug.LogWarning("'Set' is the only allowed write type for string values. You used "+ w.ToString());
			}
			strVal = s;
			val = strVal.GetHashCode();
		}
		
        if(Application.isPlaying && sendEvent){        
            if(isLocalized){
                onSetLocalFact(this); 
            }
            else {
                onSetFact(this);
            }
        }
    }
}

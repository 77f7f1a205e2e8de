using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CriterionValue
{
  public CriterionType criterionType = CriterionType.Range;
  public string strVal = string.Empty;
  public float minVal = 0;
  public float maxVal = 1;
  
  // Returns the string to use for displaying this Criterion
  public string GetValueString() {
    if(strVal == null || strVal == string.Empty) {
      if(criterionType == CriterionType.Number) {
        strVal =  minVal.ToString();
      } else if(criterionType == CriterionType.Bool) {
          strVal = minVal == 0 ? "False" : "True";
      } else if(criterionType == CriterionType.Range) {
        strVal = minVal.ToString() + " to " + maxVal.ToString();
      }
    }
    return strVal;
  }
  
  // Given a string, this function determines the type of values the Criterion should test for
  // and stores them. It also stores the string as the strVal, which is the value that will be 
  // shown in a CriterionEditor
  public void SetValFromString(string val){
    strVal = val;
    val = val.ToLower();
    float floatVal;
    bool boolVal;
    if(float.TryParse(val, out floatVal)){
      criterionType = CriterionType.Number;
      minVal = floatVal;
      maxVal = floatVal;
    }
    else if(bool.TryParse(val, out boolVal)){
      criterionType = CriterionType.Bool;
      minVal = (boolVal) ? 1 : 0;
      maxVal = minVal ;
    }
    else{
      List<string> parts = new List<string>(val.Split(new char[] {' ',','}));
      
      List<float> floatVals = new List<float>();
      foreach(string part in parts){
        if(float.TryParse(part, out floatVal)){
          floatVals.Add(floatVal);
        }
      }
      
      if(floatVals.Count == 1){
        criterionType = CriterionType.Range;
        if( val.Contains("less") || val.Contains("<") ){
          minVal = float.NegativeInfinity;
          if( val.Contains("=") || val.Contains("equal") ){
            maxVal = floatVals[0];
          }
          else{
            maxVal = MathF.BitDecrement(floatVals[0]);
          }
        }
        else if( val.Contains("greater") || val.Contains(">") || val.Contains("more") ){
          maxVal = float.PositiveInfinity;
          if( val.Contains("=") || val.Contains("equal") ){
            minVal = floatVals[0];
          }
          else{
            minVal = MathF.BitIncrement(floatVals[0]);
          }
        }
        else{
          minVal = floatVals[0];
          maxVal = minVal;
        }
      }
      else if(floatVals.Count == 2){
        criterionType = CriterionType.Range;
        minVal = floatVals[0];
        maxVal = floatVals[1];
      }
      else{
        criterionType = CriterionType.Text;
        minVal = strVal.GetHashCode();
        maxVal = minVal;
      }
     }
  }
}

[Serializable]
public class Criterion
{
  public string key = "default";
  public CriterionType criterionType = CriterionType.Range;
  
  [SerializeField]
  private List<CriterionValue> _criterionValues;
  public List<CriterionValue> criterionValues {
    get{
      if(_criterionValues == null) {
        _criterionValues = new List<CriterionValue>();
      }
      if(_criterionValues.Count == 0) {
        CriterionValue cv = new CriterionValue();
        _criterionValues.Add(cv);
      }
      return _criterionValues;
    }
    set {
      _criterionValues = value;
    }
  }
  public string strVal {
    get {
      return criterionValues[0].strVal;
    }
    set {
      criterionValues[0].strVal = value;
    }
  }
  public float minVal {
    get {
      return criterionValues[0].minVal;
    }
    set {
      criterionValues[0].minVal = value;
    }
  }
  public float maxVal {
    get {
      return criterionValues[0].maxVal;
    }
    set {
      criterionValues[0].maxVal = value;
    }
  }
  
  // Get the String that is the visual representation of this criterion value
  public string GetValueString() {
    if(criterionValues.Count > 1){
      string s = criterionValues[0].GetValueString();
      for(int i = 1; i < criterionValues.Count; i++){
        s += " or " +criterionValues[i].GetValueString();
      }
      return s;
    }
    return criterionValues[0].GetValueString();    
  }
  
  // Given a string, this function determines the type of values the Criterion should test for
  // and stores them. It also stores the string as the strVal, which is the value that will be 
  // shown in a CriterionEditor.
  public void SetValFromString(string val){
    // replace 'ors' with |
    val = val.Replace(" or " , "|");
    val = val.Replace(" Or " , "|");
    val = val.Replace(" OR " , "|");
    
    // split into multiple criterion values
    List<string> valAlts = new List<string>(val.Split(new char[] {'|'}));
    
    List<CriterionValue> cvALts = new List<CriterionValue>();
    
    // Create List of CriterionValues
    foreach(string a in valAlts){
      CriterionValue newCrit = new CriterionValue();
      newCrit.SetValFromString(a);
      cvALts.Add(newCrit);
    }
    
    criterionValues = cvALts;
  }
  
  // Given a Fact, this checks if it matches this criterion
  public bool IsValid(Fact fact){
    if(criterionValues.Count > 1){
      foreach(CriterionValue critVal in criterionValues){
        if(fact.val >= critVal.minVal && fact.val <= critVal.maxVal ){
          return true;
        }
      }
      return false;
    }
    else{
      return (fact.val >= minVal && fact.val <= maxVal);
    }
  }
  
  // Checks if the Criterion is valid for a randomly generated Criterion. Useful for Rule
  // templates or random distributions
  public bool IsRandomValid(){
    float random = UnityEngine.Random.Range(0f,1f);
    
    if(criterionValues.Count > 1){
      foreach(CriterionValue critVal in criterionValues){
        if(random >= critVal.minVal && random <= critVal.maxVal ){
          return true;
        }
      }
      return false;
    }
    else{
      return (random >= minVal && random <= maxVal);
    }
  }
}

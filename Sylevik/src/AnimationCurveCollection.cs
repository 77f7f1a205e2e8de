/*
 * Stores curves that can be looked up by array index or by name, and AnimationCurveReference
 * carries an index into them plus time and value scales. Index lookups go through an array that is
 * built on first use. Name lookups go through a dictionary filled in Awake, so they work only
 * after Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnimationCurveReference
{
    public int index;
    public float timeScale, curveScale;

    public AnimationCurveReference(int index, float timeScale, float curveScale)
    {
        this.index = index;
        this.timeScale = timeScale;
        this.curveScale = curveScale;
    }
}

public class AnimationCurveCollection : MonoBehaviour
{
    [System.Serializable]
    public class AnimationCurveObject
    {
        public string name;
        public AnimationCurve curve;
    }
    public AnimationCurveObject[] curves;
    private AnimationCurve[] _cachedCurves;
    private AnimationCurve[] cachedCurves
    {
        get
        {
            if (_cachedCurves == null)
            {
                // The array is built once, so curves that are replaced in the array afterwards are
                // not seen by index lookups.
                _cachedCurves = System.Array.ConvertAll<AnimationCurveObject, AnimationCurve>(curves, (item) => item.curve);
            }
            return _cachedCurves;
        }
    }

    private Dictionary<string, AnimationCurve> curvesByName;

    void Awake()
    {
        curvesByName = new Dictionary<string, AnimationCurve>();

        foreach (AnimationCurveObject curveObject in curves)
        {
            // Assignment through the indexer does not throw on a repeated name; the last entry
            // with that name wins.
            curvesByName[curveObject.name] = curveObject.curve;
        }
    }

    public float Evaluate(int index, float time)
    {
        return cachedCurves[index].Evaluate(time);
    }

    public float Evaluate(string name, float time)
    {
        return curvesByName[name].Evaluate(time);
    }
}

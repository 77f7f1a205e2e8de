/*
 * At start, sets a uniform local scale from the entry paired with the configured aspect ratio that
 * is closest to the screen's width divided by its height, and logs the aspect.
 */
using UnityEngine;

public class AspectSpecificScale : MonoBehaviour 
{
    public float[] aspectRatios;
    public float[] scales;

    void Start()
    {
        // Both sizes are cast to float so the division keeps its fraction instead of truncating.
        float currAspect = (float)Screen.width / (float)Screen.height;
        Debug.Log("Aspect = " + currAspect);
        float activeScale = GetNearestAspectScale(currAspect);
        transform.localScale = Vector3.one * activeScale;
    }

    private int GetIndexOfNearest(float sample, float[] values)
    {
        int foundIndex = 0;
        float foundDistance = float.MaxValue;

        for (int i = 0; i < values.Length; i++)
        {
            float distance = Mathf.Abs(values[i] - sample);
            // The strict comparison keeps the earlier index on a tie. Example: ratios {1.33, 1.78}
            // and an aspect of 1.5 give distances 0.17 and 0.28, so index 0 is chosen.
            if (distance < foundDistance)
            {
                foundDistance = distance;
                foundIndex = i;
            }
        }

        return foundIndex;
    }

    private float GetNearestAspectScale(float aspect)
    {
        if (aspectRatios == null || scales == null || aspectRatios.Length == 0
            || aspectRatios.Length != scales.Length)
        {
            Debug.LogError("AspectSpecificScale requires more than one and the same number of ratios and scales.", this);
            // With bad arrays the error is logged and 1 is returned, leaving the object at unit
            // scale.
            return 1;
        }

        int index = GetIndexOfNearest(aspect, aspectRatios);
        return scales[index];
    }
}

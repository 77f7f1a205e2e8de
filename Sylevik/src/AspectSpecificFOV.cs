/*
 * At start, sets the camera's field of view to the entry paired with the configured aspect ratio
 * that is closest to the screen's width divided by its height.
 */
using UnityEngine;

public class AspectSpecificFOV : MonoBehaviour {

    public float[] aspectRatios;
    public float[] fovs;

    void Start()
    {
        // Both sizes are cast to float so the division keeps its fraction instead of truncating.
        float currAspect = (float)Screen.width / (float)Screen.height;
        float activeFOV = GetNearestAspectFOV(currAspect);
        GetComponent<Camera>().fieldOfView = activeFOV;
    }

    private int GetIndexOfNearest(float sample, float[] values)
    {
        int foundIndex = 0;
        float foundDistance = float.MaxValue;

        for (int i = 0; i < values.Length; i++)
        {
            float distance = Mathf.Abs(values[i] - sample);
            // The strict comparison means that on a tie the earlier index is kept. Example: ratios
            // {1.33, 1.78} and an aspect of 1.6 give distances 0.27 and 0.18, so index 1 is
            // chosen.
            if (distance < foundDistance)
            {
                foundDistance = distance;
                foundIndex = i;
            }
        }

        return foundIndex;
    }

    private float GetNearestAspectFOV(float aspect)
    {
        if (aspectRatios == null || fovs == null || aspectRatios.Length == 0
            || aspectRatios.Length != fovs.Length)
        {
            Debug.LogError("AspectSpecificFOV requires more than one and the same number of ratios and FOVs.", this);
            // With bad arrays the error is logged and 1 is returned, and that becomes a field of
            // view of one degree.
            return 1;
        }

        int index = GetIndexOfNearest(aspect, aspectRatios);
        return fovs[index];
    }
}

/*
 * Animates local position and Euler rotation one axis at a time, adding scaled curve values from a
 * shared AnimationCurveCollection to the pose captured in Start. Each of the three slots per array
 * names a curve index, a time scale and a value scale. An index of -1 leaves that axis at its
 * starting value. Pause, play, unpause and reset messages only toggle ShouldAnimate. Time advances
 * only while animating, so a pause freezes the curve time instead of skipping ahead.
 */
using UnityEngine;

public class AnimateTransformAttributes : MonoBehaviour 
{
    public AnimationCurveCollection curveCollection;
    private float _time;

    public AnimationCurveReference[] posAttrs = new AnimationCurveReference[3];
    public AnimationCurveReference[] rotAttrs = new AnimationCurveReference[3];

    /// <summary>
    /// pos and rot are working copies seeded in Start, so axes whose index is -1 keep their
    /// starting values.
    /// </summary>
    private Vector3 pos, rot, startPos, startRot;

    public bool ShouldAnimate = true;

    void Start()
    {
        pos = transform.localPosition;
        rot = transform.localEulerAngles;

        startPos = transform.localPosition;
        startRot = transform.localEulerAngles;

        _time = 0;
    }

    void Update()
    {
        if (ShouldAnimate)
        {
            for (int i = 0; i < 3; i++)
            {
                if (rotAttrs[i].index != -1)
                {
                    // Example: a start angle of 10, a curve value of 0.5 at timeScale * _time and
                    // a curveScale of 20 give 10 + 0.5 * 20 = 20 degrees.
                    rot[i] = startRot[i] + curveCollection.Evaluate(rotAttrs[i].index, rotAttrs[i].timeScale * _time) * rotAttrs[i].curveScale;
                }
                if (posAttrs[i].index != -1)
                {
                    pos[i] = startPos[i] + curveCollection.Evaluate(posAttrs[i].index, posAttrs[i].timeScale * _time) * posAttrs[i].curveScale;
                }
            }
            transform.localPosition = pos;
            transform.localRotation = Quaternion.Euler(rot);
            // Time is advanced after the pose is applied, so the first animated frame evaluates
            // the curves at time 0.
            _time += Time.deltaTime;
        }

    }

    /// <summary>
    /// Applies the pose for the current _time once, without advancing time and whatever
    /// ShouldAnimate is set to.
    /// </summary>
    void AnimateToPoint()
    {
        for (int i = 0; i < 3; i++)
        {
            if (rotAttrs[i].index != -1)
            {
                rot[i] = startRot[i] + curveCollection.Evaluate(rotAttrs[i].index, rotAttrs[i].timeScale * _time) * rotAttrs[i].curveScale;
            }
            if (posAttrs[i].index != -1)
            {
                pos[i] = startPos[i] + curveCollection.Evaluate(posAttrs[i].index, posAttrs[i].timeScale * _time) * posAttrs[i].curveScale;
            }
        }
        transform.localPosition = pos;
        transform.localRotation = Quaternion.Euler(rot);
    }

    void OnPause()
    {
        ShouldAnimate = false;
    }

    void OnPlay()
    {
        ShouldAnimate = true;
    }

    void OnUnpause()
    {
        ShouldAnimate = true;
    }

    void OnReset()
    {
        ShouldAnimate = true;
    }
}

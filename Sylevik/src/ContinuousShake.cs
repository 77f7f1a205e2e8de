/*
 * While magnitude is positive, each frame puts the object at its Start pose plus a random offset.
 * The offset is a point in a unit sphere, scaled per axis and multiplied by the multiplier and
 * magnitude. magnitudeAccel changes magnitude per second, with zero as the floor. Shake sets
 * magnitude to 1. FadeOut either stops at once or sets a negative rate that takes magnitude from 1
 * down to 0 in the given time.
 */
using UnityEngine;

public class ContinuousShake : MonoBehaviour 
{
    [SerializeField]
    private float _magnitude = 1.0f;
    public float magnitude
    {
        get
        {
            return _magnitude;
        }
        set
        {
            _magnitude = value;
        }
    }

    public float magnitudeAccel;
    public Vector3 positionScale = Vector3.one;
    public float positionMultiplier = 0.1f;
    public Vector3 rotationScale = Vector3.one;
    public float rotationMultiplier = 1.0f;

    public bool isShaking { get { return magnitude != 0; } }

    private Vector3 initialPos;
    private Quaternion initialRot;

    void Start()
    {
        initialPos = transform.localPosition;
        initialRot = transform.localRotation;
    }

    void Update()
    {
        // A magnitude of zero or below leaves the transform alone.
        if (magnitude > 0)
        {
            // Example: a positionScale of (1,1,0), a multiplier of 0.1 and a magnitude of 0.5 give
            // offsets within 0.05 in X and Y and none in Z.
            var posOffset = GetRandomVector(positionScale, positionMultiplier * magnitude);
            transform.localPosition = initialPos + posOffset;

            var rotOffset = GetRandomVector(rotationScale, rotationMultiplier * magnitude);
            transform.localRotation = initialRot * Quaternion.Euler(rotOffset);

            magnitude = Mathf.Max(0, magnitude + magnitudeAccel * Time.deltaTime);
            // A shake that has faded out leaves the object at its pose from Start.
            if (magnitude == 0) FadeOut(0);
        }
    }

    Vector3 GetRandomVector(Vector3 scale, float multiplier)
    {
        return Vector3.Scale(Random.insideUnitSphere, scale) * multiplier;
    }

    public void Shake()
    {
        // magnitudeAccel is left as it is, so a shake after FadeOut fades at the same rate again.
        magnitude = 1;
    }

    public void FadeOut(float duration)
    {
        if (duration == 0)
        {
            magnitude = 0;
            transform.localPosition = initialPos;
            transform.localRotation = initialRot;
        }
        else
        {
            // Example: a duration of 2 gives a rate of -0.5 per second, taking magnitude from 1 to
            // 0 in two seconds.
            magnitudeAccel = -1 / Mathf.Abs(duration);
        }
    }
}

/*
 * Instead of snapping back, measures how far the transform lies outside the box. If springActive
 * is on, it eases the transform back with SmoothDamp over springTime. Each axis gets an elastic
 * value between 0 and 1 from the chosen interpolation, growing with the overshoot up to
 * elasticDistance. ClampDeltaMovement uses these values to damp movement that pushes further out.
 */
using Sylevik.Math;
using UnityEngine;

public class ConstrainTransformElastic : ConstrainTransform
{
    public Interpolate.Type elasticType;
    private Interpolate.Function elasticFunc;

    private bool _outOfBounds;
    public bool outOfBounds
    {
        get { return _outOfBounds; }
    }

    public Vector3 _outOfBoundsDelta;
    public Vector3 outOfBoundsDelta
    {
        get { return _outOfBoundsDelta; }
    }
    public float elasticDistance = 1.0f;

    private Vector3 _elasticValue;
    public Vector3 elasticValue
    {
        get { return _elasticValue; }
    }

    public float springTime = 0.5f;

    public bool springActive = true;

    private Vector3 target, smoothDampVelocity;

    /// <summary>
    /// The interpolation function is chosen only here, so changing elasticType later has no effect.
    /// </summary>
    void Awake()
    {
        elasticFunc = Interpolate.GetFunction(elasticType);
    }

    public Vector3 ClampDeltaMovement(Vector3 delta)
    {
        // Mathf.Sign returns 1 for zero, so a zero component counts as positive. Example: a delta
        // of +0.5 on x with an elastic value of 0.25 turns a move of +0.4 into 0.3, while a move
        // of -0.4 is left unchanged.
        if (Mathf.Sign(delta.x) == Mathf.Sign(outOfBoundsDelta.x))
            delta.x *= (1 - elasticValue.x);
        if (Mathf.Sign(delta.y) == Mathf.Sign(outOfBoundsDelta.y))
            delta.y *= (1 - elasticValue.y);
        if (Mathf.Sign(delta.z) == Mathf.Sign(outOfBoundsDelta.z))
            delta.z *= (1 - elasticValue.z);
        return delta;
    }

    void LateUpdate()
    {
        var newPosition = bounds.GetConstrainedPosition(transform, center, size, out _outOfBounds);
        // The constrained position is in world space and is brought into parent space; without a
        // parent, world and local are the same.
        var newLocalPosition = transform.parent != null ? transform.parent.InverseTransformPoint(newPosition) : newPosition;
        if (_outOfBounds)
        {
            // The delta points from the constrained spot to the current one, so its sign tells
            // which side was overshot.
            _outOfBoundsDelta = (transform.localPosition - newLocalPosition);

            // Example: an overshoot of 0.5 with an elasticDistance of 1 feeds 0.5 to the function;
            // any overshoot past elasticDistance is clamped to 1.
            _elasticValue.x = elasticFunc(0, 1, Mathf.Clamp(Mathf.Abs(_outOfBoundsDelta.x), 0, elasticDistance) / elasticDistance);
            _elasticValue.y = elasticFunc(0, 1, Mathf.Clamp(Mathf.Abs(_outOfBoundsDelta.y), 0, elasticDistance) / elasticDistance);
            _elasticValue.z = elasticFunc(0, 1, Mathf.Clamp(Mathf.Abs(_outOfBoundsDelta.z), 0, elasticDistance) / elasticDistance);

            if (springActive)
                transform.localPosition = Vector3.SmoothDamp(transform.localPosition, newLocalPosition, ref smoothDampVelocity, springTime);
        }
        else
        {
            // Clearing the velocity makes the next spring start from rest.
            _outOfBoundsDelta = _elasticValue = smoothDampVelocity = Vector3.zero;
        }
    }
}

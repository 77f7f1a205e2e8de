/*
 * Shakes the object's local position and rotation by random offsets that shrink linearly to zero
 * over the duration, then puts back the rest pose. Time comes from the inherited time source, so
 * the shake holds while that source is paused and counts down by its deltaTime. One shared
 * instance is used. The first CameraShake to run Awake registers itself, and reading instance when
 * none exists adds one to the main camera; that relies on the new component's Awake running during
 * AddComponent.
 */
using System.Collections;
using UnityEngine;
using Sylevik.Timing;

public class CameraShake : TimeSourceBehaviour
{
    public bool lockPositionX, lockPositionY, lockPositionZ,
        lockRotationX, lockRotationY, lockRotationZ, useDynamicPositioning;
    public float maxPosChange = 0.1f;
    public float maxRotChange = 1.0f;
    public float defaultDuration = 1.0f;

    private static CameraShake _instance;
    public static CameraShake instance
    {
        get
        {
            if (!_instance) Camera.main.gameObject.AddComponent<CameraShake>();
            return _instance;
        }
    }

    private bool isShaking;
    private float duration, timeLeft;
    private Vector3 initialPos;
    private Quaternion initialRot;

    void Awake()
    {
        if (!_instance) _instance = this;

        initialPos = transform.localPosition;
        initialRot = transform.localRotation;
    }

    public void Shake()
    {
        Shake(defaultDuration, maxPosChange, maxRotChange);
    }

    public void Shake(float duration, float maxPosChange = 0.1f, float maxRotChange = 1.0f)
    {
        // These overwrite the serialized fields, so a later parameterless Shake() reuses them,
        // while Shake(d) alone resets them to 0.1 and 1.0.
        this.maxPosChange = maxPosChange;
        this.maxRotChange = maxRotChange;
        this.duration = duration;
        timeLeft = duration;

        // The rest pose is recaptured only when no shake is running, so it is never taken from a
        // pose that is already offset.
        if (useDynamicPositioning && !isShaking)
        {
            initialPos = transform.localPosition;
            initialRot = transform.localRotation;
        }

        // A call made during a shake just restarts the countdown with the new values and does not
        // start a second coroutine.
        if (!isShaking) StartCoroutine(ShakeCoroutine());
    }

    private IEnumerator ShakeCoroutine()
    {
        isShaking = true;

        while (timeLeft > 0)
        {
            while (timeSource.paused) yield return null;

            // Each step first returns to the rest pose so that random offsets do not build up from
            // frame to frame.
            transform.localPosition = initialPos;
            transform.localRotation = initialRot;
            // Example: with a duration of 2 and 0.5 left, magnitude is 0.25, so a maxPosChange of
            // 0.1 gives offsets within ±0.025.
            float magnitude = timeLeft / duration;

            transform.localPosition += new Vector3(
              lockPositionX ? 0 : Random.Range(-maxPosChange, maxPosChange),
              lockPositionY ? 0 : Random.Range(-maxPosChange, maxPosChange),
              lockPositionZ ? 0 : Random.Range(-maxPosChange, maxPosChange)) * magnitude;

            // Rotate works in local axes by default, on top of the rest rotation that was just
            // restored.
            transform.Rotate(new Vector3(
                  lockRotationX ? 0 : Random.Range(-maxRotChange, maxRotChange),
                  lockRotationY ? 0 : Random.Range(-maxRotChange, maxRotChange),
                  lockRotationZ ? 0 : Random.Range(-maxRotChange, maxRotChange)) * magnitude);

            timeLeft -= timeSource.deltaTime;

            yield return null;
        }

        transform.localPosition = initialPos;
        transform.localRotation = initialRot;

        isShaking = false;
    }
}

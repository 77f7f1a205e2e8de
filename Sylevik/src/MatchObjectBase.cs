/*
 * Base class for components that follow a target. A coroutine started on enable calls Match when
 * accel is negative and Approach otherwise, but only while HasTarget is true. It runs each frame,
 * or each physics step if fixedUpdate is on. With sleep on, CheckSleep runs every second from one
 * second after Start. Once ShouldSleep reports no change, the loop ends until WakeUp is called.
 * Pause messages disable the component and stop the loop.
 */
using System.Collections;
using UnityEngine;

public class MatchObjectBase : MonoBehaviour
{
    public bool matchOnAwake;
    public bool fixedUpdate;

    /// <summary>
    /// Cached in Awake; it hides the inherited property.
    /// </summary>
    [HideInInspector]
    public new Transform transform;

    public float accel = 5.0f;

    public bool sleep;

    private bool sleeping;

    protected virtual void OnEnable()
    {
        WakeUp();
    }

    protected virtual void Awake()
    {
        transform = base.transform;
        if (matchOnAwake) Match();
    }

    protected virtual void Start()
    {
        if (sleep) InvokeRepeating("CheckSleep", 1.0f, 1.0f);
    }

    public virtual void WakeUp()
    {
        sleeping = false;
        // Stopping first ensures repeated wake-ups never leave two loops running.
        StopAllCoroutines();
        StartCoroutine(InternalUpdate());
    }

    private IEnumerator InternalUpdate()
    {
        while (true)
        {
            if (sleeping) break;
            if (HasTarget())
            {
                if (accel < 0) Match();
                else Approach();
            }
            if (fixedUpdate) yield return new WaitForFixedUpdate();
            else yield return null;
        }
    }

    public virtual bool HasTarget()
    {
        return false;
    }

    protected virtual void Match()
    {

    }

    protected virtual void Approach()
    {

    }

    protected virtual bool ShouldSleep()
    {
        return false;
    }

    protected virtual void UpdateLastValues()
    {

    }

    private void CheckSleep()
    {
        // ShouldSleep runs before UpdateLastValues, so it compares against the values stored one
        // check earlier.
        if (ShouldSleep()) sleeping = true;
        UpdateLastValues();
    }

    void OnReset()
    {
        OnPause();
    }

    void OnPlay()
    {
        OnUnpause();
    }

    void OnPause()
    {
        this.enabled = false;
        StopAllCoroutines();
    }

    void OnUnpause()
    {
        // Enabling a disabled component also fires OnEnable, which calls WakeUp; the stop inside
        // WakeUp keeps just one loop.
        this.enabled = true;
        WakeUp();
    }

    void OnFinish()
    {
        OnPause();
    }
}

/*
 * Turns the object to face the target once at Start, and every frame if continuousUpdate is on.
 * The up hint is the direction to upObject or the fixed up vector. Pause, reset and finish
 * messages disable the component; play and unpause enable it.
 */
using UnityEngine;

public class LookAtObject : MonoBehaviour
{
    public Transform target, upObject;
    public bool continuousUpdate;

    public Vector3 up = Vector3.up;

    /// <summary>
    /// This field hides the inherited transform and is filled in Start, so Look depends on Start
    /// having run.
    /// </summary>
    private Transform transform;

    void Start()
    {
        transform = base.transform;
        Look();
    }

    void Update()
    {
        if (continuousUpdate) Look();
    }

    public void Look()
    {
        Vector3 _up;
        if (upObject != null) _up = upObject.transform.position - transform.position;
        else _up = up;

        transform.LookAt(target, _up);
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
    }

    void OnUnpause()
    {
        this.enabled = true;
    }

    void OnFinish()
    {
        OnPause();
    }
}

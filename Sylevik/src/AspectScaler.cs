/*
 * Scales the object by the ratio of the camera's aspect to a reference aspect, axis by axis. It
 * scales once in Awake, and again at the end of every frame if continuousUpdate is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AspectScaler : MonoBehaviour 
{
    public float inEditorAspectRatio = 1.3333334f;
    public bool affectX = true, affectY = true, affectZ = true;

    private Vector3 origScale;

    public Camera cam;
    public string findCamera;

    public bool continuousUpdate;

    void Awake()
    {
        // If no camera is assigned, one is found by GameObject name; a name that matches nothing
        // makes GetComponent throw on the null result.
        if (cam == null) cam = GameObject.Find(findCamera).GetComponent<Camera>();
        origScale = transform.localScale;

        UpdateScale();
    }

    void OnEnable()
    {
        // The coroutine is started by name so that the string-based StopCoroutine in OnDisable can
        // stop it.
        if (continuousUpdate) StartCoroutine("UpdateScaleCoroutine");
    }

    void OnDisable()
    {
        StopCoroutine("UpdateScaleCoroutine");
    }

    private void UpdateScale()
    {
        // Example: with an original scale of 1, a camera aspect of 1.7778 and a reference of
        // 1.3333, the scale becomes 1.3333 on each affected axis.
        Vector3 updatedScale = origScale * (cam.aspect / inEditorAspectRatio);

        if (!affectX) updatedScale.x = origScale.x;
        if (!affectY) updatedScale.y = origScale.y;
        if (!affectZ) updatedScale.z = origScale.z;

        transform.localScale = updatedScale;
    }

    IEnumerator UpdateScaleCoroutine()
    {
        // The loop also ends when continuousUpdate is turned off; it starts again only through
        // OnEnable.
        while (enabled && continuousUpdate)
        {
            UpdateScale();
            yield return new WaitForEndOfFrame();
        }
    }
}

/*
 * Drives a Rigidbody toward target each physics step by replacing its velocity. It can also be
 * paused and resumed, with the paused state kept in a RigidbodyPauseData.
 */
using UnityEngine;

public class RigidbodyFollow : MonoBehaviour 
{
    public Transform target;
    public float force = 1;
    public float maxForce = 200;

    private RigidbodyPauseData rigidbodyPauseData;
    private Rigidbody _rigidbody;
    /// <summary>
    /// Looks up the Rigidbody on first use and caches it. new hides the inherited member of the
    /// same name.
    /// </summary>
    public new Rigidbody rigidbody 
    {
        get 
        {
            if(_rigidbody == null)
            { 
                _rigidbody = GetComponent<Rigidbody>();
            }
            return _rigidbody;
        }
        set { _rigidbody = value; }
    }

    private void FixedUpdate() 
    {
        // The velocity becomes force times the offset clamped to maxForce length, with the clamp
        // applied before force: an offset of 300 units, maxForce 200 and force 2 give 400 units
        // per second.
        Vector3 offset = target.position - transform.position;
        offset = force * Vector3.ClampMagnitude(offset, maxForce);
        // Zeroing first makes the VelocityChange set the velocity rather than add to it.
        rigidbody.velocity = Vector3.zero;
        rigidbody.AddForce(offset, ForceMode.VelocityChange);
    }

    private void OnReset() 
    {
        // Clears motion before OnPause, so the body is stopped when its pause state is taken.
        rigidbody.isKinematic = false;
        rigidbody.velocity = new Vector3(0,0,0);
        rigidbody.angularVelocity = new Vector3(0, 0, 0);

        OnPause();
    }

    private void OnPlay() 
    {
        OnUnpause();
    }

    public void OnPause()
    {
        // Disabling stops FixedUpdate, so the follow force halts while paused.
        enabled = false;

        rigidbodyPauseData = new RigidbodyPauseData();
        rigidbodyPauseData.PauseRigidbody(rigidbody);
    }
    
    public void OnUnpause()
    {
        enabled = true;
        rigidbodyPauseData.UnpauseRigidbody(rigidbody);
    }

    private void OnFinish() 
    {
        OnPause();
    }
}

using UnityEngine;

/// <summary>
/// Holds a body still while paused: its velocities and kinematic state are kept, the body is made
/// kinematic, and unpausing gives them back.
/// </summary>
public class RigidbodyPauseData
{
    private Vector3 velocity, angularVelocity;
    private bool isKinematic;

    public void PauseRigidbody(Rigidbody rigidbody)
    {
        velocity = rigidbody.velocity;
        angularVelocity = rigidbody.angularVelocity;
        isKinematic = rigidbody.isKinematic;
        rigidbody.isKinematic = true;
    }

    public void UnpauseRigidbody(Rigidbody rigidbody)
    {
        rigidbody.isKinematic = isKinematic;
        rigidbody.velocity = velocity;
        rigidbody.angularVelocity = angularVelocity;
    }
}

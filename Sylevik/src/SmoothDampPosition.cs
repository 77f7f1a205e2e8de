/*
 * SmoothDampBase glides this object's world position toward an abstract Position with SmoothDamp
 * and snaps onto it once the velocity gets small. SmoothDampPosition supplies Position from a
 * plain field.
 */
using UnityEngine;

public abstract class SmoothDampBase : MonoBehaviour 
{
    /// <summary>
    /// This is compared against squared lengths, so 0.0001 means 0.01 units of distance or of
    /// speed.
    /// </summary>
    public float threshold = 0.0001f;
    public float smoothTime = 0.25f;

    /// <summary>
    /// Lets subclasses pause the glide without disabling the component.
    /// </summary>
    protected bool shouldUpdate = true;

    public abstract Vector3 Position{ get; set;}
    Vector3 velocity;

    protected virtual void Update() 
    {
        if(shouldUpdate) 
        {
            if((transform.position - Position).sqrMagnitude > threshold) 
            {
                transform.position = Vector3.SmoothDamp(transform.position, Position, ref velocity, smoothTime);

                // Snaps the rest of the way once SmoothDamp has nearly stopped, so the object does
                // not creep toward Position for many frames.
                if(velocity.sqrMagnitude < threshold) 
                {
                    transform.position = Position;
                }
            }
        }
    }
}

public class SmoothDampPosition : SmoothDampBase 
{
    public Vector3 position;
    public override Vector3 Position 
    {
        get 
        { 
            return position; 
        }
        set
        {
            position = value;
        }
    }
}

/*
 * Spins this object about axis at rate degrees per second, in self or world space. Before that,
 * Start applies a one-off turn of offset degrees.
 */
using UnityEngine;
using Sylevik.Timing;

public class Rotate : MonoBehaviour 
{
    [Range(0,360)]
    public float offset;
	public bool localSpace = false;
	public float rate;
    public Vector3 axis = Vector3.up;
    
    private void Start() 
    {
        Space space = localSpace ? Space.Self : Space.World;
        transform.Rotate(axis, offset, space);
    }

    /// <summary>
    /// Update calls this every frame, so subclasses override it to vary the speed.
    /// </summary>
    protected virtual float GetRate() 
    {
        return rate;
    }

	protected virtual void Update() 
	{
        Space space = localSpace ? Space.Self : Space.World;
        transform.Rotate(axis, GetRate() * Time.deltaTime, space);
	}
}

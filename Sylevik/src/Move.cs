/*
 * Moves this object in a straight line along direction at speed. It moves either each frame,
 * scaled by the time source's delta time, or each physics step with no time scaling, and
 * worldSpace picks position or localPosition.
 */
using UnityEngine;
using Sylevik.Timing;

public class Move : TimeSourceBehaviour 
{
	public Vector3 direction;
	public float speed;
	public bool worldSpace;
	public bool fixedUpdate;

    private void Start() 
    {
        // Normalizing makes speed the distance per unit of time whatever length direction had, and
        // a zero vector stays zero. Assigning the field directly later skips this, unlike
        // SetDirection.
        direction.Normalize();
    }

    private void Update() 
    {
        if (!fixedUpdate) 
        {
            if (worldSpace) 
            {
                transform.position += (direction * speed * timeSource.deltaTime);
            }
            else 
            {
                transform.localPosition += (direction * speed * timeSource.deltaTime);
            }
        }
    }

    private void FixedUpdate() 
    {
        if( fixedUpdate) 
        {
            if (worldSpace) 
            {
                // There is no delta time here, so speed is distance per physics step: speed 0.1 at
                // 50 steps a second moves 5 units a second.
                transform.position += direction * speed;
            }
            else 
            {
                transform.localPosition += direction * speed;
            }
        }
    }

    public void SetDirection(Vector3 direction) 
    {
        this.direction = direction;
        this.direction.Normalize();
    }

	public void SetSpeed(float speed) 
	{
		this.speed = speed;
	}
}

/*
 * Records this object's position, rotation and scale in Awake and puts them back on OnReset.
 * Position and rotation are each read and written in world or local space, as chosen.
 * UpdateInitialValues takes a new snapshot at any time.
 */
using UnityEngine;

public class TransformResetter : MonoBehaviour 
{
    /// <summary>
    /// Because this enum is nested, Space inside this class means this type rather than
    /// UnityEngine.Space.
    /// </summary>
    public enum Space 
    {
        World,
        Local
    }

    public Space positionSpace;
    public Space rotationSpace;

    private Vector3 initialPosition;
    private Quaternion initialRotation;
    private Vector3 initialScale;

    /// <summary>
    /// Reads and writes position in the space that positionSpace sets, so both the snapshot and the
    /// restore follow that setting.
    /// </summary>
    public Vector3 position 
    {
        get 
        {
            return positionSpace == Space.World ? transform.position : transform.localPosition;
        }

        set 
        {
            if(positionSpace == Space.World) 
            {
                transform.position = value;
            }
            else 
            {
                transform.localPosition = value;
            }
        }
    }

    public Quaternion rotation 
    {
        get 
        {
            return rotationSpace == Space.World ? transform.rotation : transform.localRotation;
        }

        set 
        {
            if(rotationSpace == Space.World) 
            {
                transform.rotation = value;
            }
            else 
            {
                transform.localRotation = value;
            }
        }
    }

    private void Awake() 
    {
        UpdateInitialValues();
    }

    public void UpdateInitialValues() 
    {
        // Values are stored in the space chosen at this moment. Changing positionSpace or
        // rotationSpace before OnReset writes them back in the other space, for example a world
        // position applied as a local one.
        initialPosition = position;
        initialRotation = rotation;
        // Scale is always taken as localScale.
        initialScale = transform.localScale;
    }

    public void OnReset() 
    {
        position = initialPosition;
        rotation = initialRotation;
        transform.localScale = initialScale;
    }
}

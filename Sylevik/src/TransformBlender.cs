using UnityEngine;
using Sylevik.Math;

/// <summary>
/// Places this object between two of the listed transforms according to the PairBlender state. On
/// each value change it blends position and rotation in world space and scale in local space
/// between transforms[index] and transforms[nextIndex], and position, rotation and scale choose
/// which parts are written.
/// </summary>
public class TransformBlender : PairBlender 
{
    public Transform[] transforms;
    public bool position = true;
    public bool rotation = true;
    public bool scale = true;

    private void Start() 
    {
        // This only warns; UpdateTransform itself skips all work while the lengths differ.
        if(transforms.Length != values.Length) 
        {
            Debug.LogWarning("Transforms array does not match values array length", this);
        }
    }

    protected override void ValueChanged() 
    {
        base.ValueChanged();
        UpdateTransform();
    }

    private void UpdateTransform() 
    {
        if(transforms != null && transforms.Length == values.Length) 
        {
            var transform1 = transforms[this.index];
            var transform2 = transforms[this.nextIndex];

            if(position) 
            {
                // Lerp and Slerp clamp blend to 0..1, so blend 0 gives transforms[index] and 1
                // gives transforms[nextIndex].
                this.transform.position = Vector3.Lerp(transform1.position, transform2.position, blend);
            }

            if(rotation) 
            {
                this.transform.rotation = Quaternion.Slerp(transform1.rotation, transform2.rotation, blend);
            }

            if(scale) 
            {
                this.transform.localScale = Vector3.Lerp(transform1.localScale, transform2.localScale, blend);
            }
        }
    }   
}

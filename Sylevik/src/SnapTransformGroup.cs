/*
 * Moves this object so that whichever of its transforms lies closest to target lands on target,
 * gliding there through SmoothDampBase. The closest transform becomes the lead on enable or on
 * request, and Position is set to the spot that puts the lead on target. onTargetChange is raised
 * when the lead changes after one was already set.
 */
using UnityEngine;

public class SnapTransformGroup : SmoothDampBase
{
    public Transform target;
    public Transform[] transforms;
    public bool useChildren = true;

    /// <summary>
    /// Starts with an empty handler, so it can be raised without a null check.
    /// </summary>
    public event System.Action<Transform> onTargetChange = (Transform a) => {};

    private Transform _currentLead;
    private Transform currentLead 
    { 
        get 
        {
            return _currentLead;
        } 

        set 
        {
            // The event fires only when a lead was already set, so picking the first lead is
            // silent. The handler receives the new lead, which may be null.
            if(_currentLead != value) 
            {
                var last = _currentLead;

                _currentLead = value;

                if(last != null) 
                {
                    onTargetChange(_currentLead);
                }
            }
        }
    }
    
    private Vector3 _position;
    public override Vector3 Position 
    {
        get { return _position; }
        set { _position = value; }
    }

    private void OnEnable() 
    {
        UpdateClosestTransform();
    }

    /// <summary>
    /// Awake runs before the first OnEnable, so transforms is filled from the children before the
    /// first closest search.
    /// </summary>
    protected virtual void Awake()
    {
        if(useChildren) 
        {
            GetTransformsFromChildren();
        }
    }

    [ContextMenu("Get Transforms From Children")]
    public void GetTransformsFromChildren() 
    {
        // Only direct children are taken, in their sibling order.
        transforms = new Transform[transform.childCount];
        for(int i = 0; i < transform.childCount; i++) 
        {
            transforms[i] = transform.GetChild(i);
        }
    }

    [ContextMenu("Update Closest Transform")]
    public void UpdateClosestTransform() 
    {
        float closestDistanceSqrMagnitude = Mathf.Infinity;
        Transform closest = null;

        for(int i = 0; i < transforms.Length; i++) 
        {
            // Distance is measured from each transform to target, and ties keep the earlier one.
            float currentDistanceSqrMagnitude = (transforms[i].position - target.position).sqrMagnitude;

            if(currentDistanceSqrMagnitude < closestDistanceSqrMagnitude) 
            {
                closestDistanceSqrMagnitude = currentDistanceSqrMagnitude;
                closest = transforms[i];
            }
        }

        currentLead = closest;

        // With no transforms the lead becomes null and Position keeps its previous value.
        if(closest == null) 
        {
            return;
        }

        //Set so we have immediate position when enabled
        _position = target.position + (transform.position - currentLead.position);
    }

    public void SetCurrentLead(Transform lead)
    {
        currentLead = lead;

        //Set so we have immediate position when enabled
        if(currentLead != null) {

            // Adds the offset from the lead to this object onto target. For example, self at
            // (0,0,0), lead at (2,0,0) and target at (5,0,0) give (3,0,0), where the lead sits on
            // target.
            _position = target.position + (transform.position - currentLead.position);
        }
    }

    private void OnDrawGizmos() 
    {
        // Draws a line in the editor from the lead to target, once a lead is set.
        if(currentLead != null) 
        {
            Gizmos.DrawLine(currentLead.position, target.position);
        }
    }
}

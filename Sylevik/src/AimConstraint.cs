/*
 * Each late update, in edit mode as well as play mode, turns the object so its forward axis points
 * at the target, with rotationOffset applied after that. The up hint is the direction to upObject
 * or the fixed up vector, and worldSpace picks world or local rotation.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AimConstraint : MonoBehaviour {

	public Transform target;
	public Transform upObject;
	public Vector3 rotationOffset;
	public bool worldSpace;
	public Vector3 upVector = Vector3.up;

	public Vector3 actualUpVector 
	{
		get 
		{
			return upObject != null? upObject.position - transform.position : upVector;
		}
	}

	void LateUpdate()
	{
		Quaternion q = Quaternion.LookRotation(target.position - transform.position, actualUpVector) 
				* Quaternion.Euler(rotationOffset);
		
		if (worldSpace) transform.rotation = q;
		else transform.localRotation = q;
	}
}

/*
 * Puts this object at a fixed position, in local or world space, either at Start when runOnStart
 * is set or whenever Run is called.
 */
using UnityEngine;

public class SetPosition : MonoBehaviour 
{
    public bool runOnStart;
    public bool local;
    public Vector3 position = Vector3.zero;
    
    private void Start() 
    {
        if(runOnStart) 
        {
            Run();
        }
    }
    
    public void Run() 
    {
        if(local) 
        {
            this.transform.localPosition = position;
        }
        else 
        {
            this.transform.position = position;
        }
    }
}

/*
 * Remembers this object's local position across disable and enable in a static dictionary that all
 * instances share for the life of the app.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersistentTransform : MonoBehaviour 
{
    public string id;
    /// <summary>
    /// Falls back to the GameObject's name when id is empty, so objects with no id and the same
    /// name share one saved position.
    /// </summary>
    public string uniqueID { get { return string.IsNullOrEmpty(id) ? this.name : id; } }
    
    private static Dictionary<string,Vector3> positions = new Dictionary<string, Vector3>();

    void OnEnable() 
    {
        // On the first enable there is no saved entry, and the current position is kept.
        if(positions.ContainsKey(uniqueID)) 
        {
            this.transform.localPosition = positions[uniqueID];
        }
    }

    void OnDisable() 
    {
        positions[uniqueID] = this.transform.localPosition;
    }
}

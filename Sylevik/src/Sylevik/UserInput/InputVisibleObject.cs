/*
 * Ties the input flag to rendering: Unity calls these when this object's renderer becomes visible
 * or invisible to any camera.
 */
using UnityEngine;

namespace Sylevik.UserInput
{
    /// <summary>
    /// Additional input control based on object visibility to the current camera (e.g. the "Main Camera").
    /// </summary>
    public class InputVisibleObject : InputObject
    {
        /// <summary>
        /// If true, automatically disables input when the object is not visible to the main camera.
        /// </summary>
        public bool disableWhenInvisible = true;
        
        void OnBecameVisible()
        {
            // This overwrites inputEnabled, so a disable made elsewhere is undone when the object
            // comes back into view.
            if (disableWhenInvisible) inputEnabled = true;
        }
        
        void OnBecameInvisible()
        {
            if (disableWhenInvisible) inputEnabled = false;    
        }
    }
}

/*
 * Switches input on or off for a fixed list of InputObjects at once by setting each one's
 * inputEnabled flag; null entries are skipped.
 */
using UnityEngine;

namespace Sylevik.UserInput
{
    /// <summary>
    /// Holds a collection of input-enabled objects.
    /// </summary>
    public class InputCollection : MonoBehaviour
    {
        public InputObject[] inputs;
        
        /// <summary>
        /// Enable input for all objects in the collection.
        /// </summary>
        public void EnableInput()
        {
            foreach (InputObject i in inputs)
                if (i != null) i.inputEnabled = true;
        }
        
        /// <summary>
        /// Disables input for all objects in the collection.
        /// </summary>
        public void DisableInput()
        {
            foreach (InputObject i in inputs)
                if (i != null) i.inputEnabled = false;
        }

        /// <summary>
        /// Loads the child input objects.
        /// </summary>
        public void LoadChildInputs()
        {
            // Replaces the list with every InputObject on this object and its active children;
            // this overload leaves inactive children out.
            inputs = GetComponentsInChildren<InputObject>();
        }
    }
}

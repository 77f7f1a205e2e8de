using UnityEngine;

namespace HideSeek
{
    /// <summary>
    /// Lets inspector events call the static reset.
    /// </summary>
    public class LumpyActions : MonoBehaviour
    {
        /// <summary>
        /// For the Unity inspector
        /// </summary>
        public void ResetAll() {
            Lumpy.ResetAll();
        }
    }
}

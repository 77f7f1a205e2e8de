using UnityEngine;

namespace Sylevik.Scenes 
{
    /// <summary>
    /// A serializable view controller provider for instancing contained view controllers.
    /// </summary>
    public class ViewProvider : MonoBehaviour
    {
        /// <summary>
        /// Templates that are copied by InstantiateViewController. They are looked up by viewName.
        /// </summary>
        public ViewController[] viewControllers;
    

        /// <summary>
        /// Gets the ViewController parented to the provider by its name.
        /// </summary>
        /// <returns>The view controller.</returns>
        /// <param name="name">Name.</param>
        public ViewController GetViewController(string name)
        {
            for(int i=0; i<viewControllers.Length; i++)
            {
                // Returns the first match. An empty array slot or a null viewName throws here.
                if (viewControllers[i].viewName.Equals(name))
                {
                    return viewControllers[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Instantiates a new instance of a ViewController parented in the ViewProvider.
        /// </summary>
        /// <returns>The view controller.</returns>
        /// <param name="name">Name.</param>
        public ViewController InstantiateViewController(string name)
        {
            ViewController vCtrl = GetViewController(name);
            if (vCtrl == null)
            {
                Debug.LogError("Could not find View with name: " + name);
                return null;
            }
            else
            {
                // Returns a new copy each time, so callers own it. The template itself stays
                // unused.
                return GameObject.Instantiate(vCtrl);
            }
        }


    }//ViewProvider
}

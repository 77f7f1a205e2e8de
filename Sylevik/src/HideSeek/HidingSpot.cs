/*
 * A navigation point whose world-space yaw gives the camera rotation for that spot.
 */
using UnityEngine;
using Sylevik.Core;

namespace HideSeek {
    public class HidingSpot : NavPoint
    {
        public float cameraRotation {
            get {
                return transform.eulerAngles.y;
            }
        }
    }
}

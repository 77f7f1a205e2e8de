/*
 * Holds a sprite object, a Lumpy reference and a direction flag, with no behavior.
 */
using UnityEngine;

namespace HideSeek
{
    public class AgentLookAt : MonoBehaviour
    {
        public GameObject spriteObj;
        Lumpy thisLumpy;
        bool showDirection;
    }
}

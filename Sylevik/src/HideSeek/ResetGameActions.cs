/*
 * Broadcasts a game-wide reset through a static event whenever ResetGame is called.
 */
using UnityEngine;

namespace HideSeek
{
    public class ResetGameActions : MonoBehaviour
    {
        public static event System.Action onReset = () => {};

        public void ResetGame()
        {
            onReset();
        }
    }
}

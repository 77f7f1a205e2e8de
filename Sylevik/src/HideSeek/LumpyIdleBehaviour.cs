/*
 * Animator state hook that, on entering the state, sets whether the character may move and, if
 * flagged, starts character selection.
 */
using UnityEngine;

namespace HideSeek
{
    [SharedBetweenAnimators]
    public class LumpyIdleBehaviour : StateMachineBehaviour
    {
        public bool canMove;
        public bool startCharacterSelect;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var lumpy = animator.GetComponent<Lumpy>();

            // canMove is overwritten on every entry, so each idle state decides it for itself.
            lumpy.canMove = canMove;

            if (startCharacterSelect)
            {
                lumpy.StartCharacterSelect();
            }
        }
    }
}

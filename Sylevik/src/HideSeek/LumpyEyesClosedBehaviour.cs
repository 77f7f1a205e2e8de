/*
 * Animator state hook that calls OnEyesClosed on the character's Lumpy each time the state is
 * entered.
 */
using UnityEngine;

namespace HideSeek
{
    [SharedBetweenAnimators]
    public class LumpyEyesClosedBehaviour : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var lumpy = animator.GetComponent<Lumpy>();

            lumpy.OnEyesClosed();
        }
    }
}

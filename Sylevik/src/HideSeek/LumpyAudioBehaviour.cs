/*
 * Animator state hook that asks the character's LumpyAudioStatePlayer to play the named audio
 * state each time the state is entered.
 */
using UnityEngine;

namespace HideSeek
{
    [SharedBetweenAnimators]
    public class LumpyAudioBehaviour : StateMachineBehaviour
    {
        public string audioState;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var player = animator.GetComponent<LumpyAudioStatePlayer>();
            player.Play(audioState);
        }
    }
}

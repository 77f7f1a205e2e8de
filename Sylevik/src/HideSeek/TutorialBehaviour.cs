/*
 * Drives tutorial loops from Animator state exits: because one instance is shared between
 * animators, each animator keeps its own count in its Loop parameter, and fade-out exits reset
 * that count and ask the parent TutorialController to stop that tutorial.
 */
using UnityEngine;

namespace HideSeek
{
	[SharedBetweenAnimators]
	public class TutorialBehaviour : StateMachineBehaviour
	{
	    public int loopTimes;

	    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	    {
	        if (stateInfo.IsName("AppleTVTutorialFadeOut"))
	        {
	            animator.SetInteger("Loop", 0);
	            animator.GetComponentInParent<TutorialController>().StopSwipeTutorial();
	        }
	        else if (stateInfo.IsName("AppleTVTapTutorialFadeOut"))
	        {
	            animator.SetInteger("Loop", 0);
	            animator.GetComponentInParent<TutorialController>().StopTapTutorial();
	        }
	        else if (stateInfo.IsName("AppleTVSwipeTutorial") || stateInfo.IsName("AppleTVTapTutorial"))
	        {
	            animator.SetInteger("Loop", animator.GetInteger("Loop") + 1);
	            // Loop reads 1, 2, 3 on successive exits, so a loopTimes of 3 fires DoneLooping on
	            // the third exit.
	            if (animator.GetInteger("Loop") == loopTimes)
	            {
	                animator.SetTrigger("DoneLooping");
	            }
	        }
	    }
	}
}

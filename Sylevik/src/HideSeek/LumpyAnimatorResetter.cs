/*
 * Fires one Animator trigger on every LumpyAnimatorController below this object, either for a
 * global reset or to start character selection.
 */
using UnityEngine;

namespace HideSeek
{
    public class LumpyAnimatorResetter : MonoBehaviour
    {
        public void ResetAll()
        {
            SetTriggerAll("Reset");
        }

        public void StartCharacterSelect()
        {
            SetTriggerAll("ChoiceStart");
        }

        public void SetTriggerAll(string trigger)
        {
            // Inactive children are skipped. Each controller's animator must already be set by its
            // own OnEnable.
            var lumpies = GetComponentsInChildren<LumpyAnimatorController>();

            foreach (var lumpy in lumpies)
            {
                lumpy.animator.SetTrigger(trigger);
            }
        }
    }
}

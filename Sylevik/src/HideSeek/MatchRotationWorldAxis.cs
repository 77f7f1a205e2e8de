/*
 * Keeps this object's rotation tied to a target: Match copies the full rotation, while Approach
 * eases only the world Y angle toward the target's and keeps its own X and Z angles, once the
 * chosen Lumpy is searching and has started moving.
 */
using Sylevik.Core.Extensions;
using UnityEngine;

namespace HideSeek
{
    public class MatchRotationWorldAxis : MatchTransformBase {
        Quaternion lastRotation;
        private bool hasTakenStep = false;

        #region Monoevents
        protected override void OnEnable() {
            base.OnEnable();
            ResetGameActions.onReset += Reset;
            EndGameHandler.onStaticGameDidEnd += Reset;
        }

        void OnDisable() {
            ResetGameActions.onReset -= Reset;
            EndGameHandler.onStaticGameDidEnd -= Reset;
        }
        #endregion

        protected override void Match() {
            transform.rotation = target.rotation;
        }

        protected override void Approach() {
            if(Lumpy.theChosenOne != null) {
                if (!hasTakenStep) {
                    // Latches true on the first frame the agent moves faster than 0.5 and stays so
                    // until Reset runs on game reset or end.
                    hasTakenStep = Lumpy.theChosenOne.agent.velocity.magnitude > 0.5f;
                }
                if (Lumpy.theChosenOne.searching && hasTakenStep)
                {
                    var rot = Quaternion.Euler(transform.rotation.eulerAngles.WithY(target.rotation.eulerAngles.y));
                    // With accel 3 at 60 fps the factor is 0.05, so each frame covers 5% of the
                    // remaining angle.
                    transform.rotation = Quaternion.Slerp(transform.rotation, rot, accel * Time.deltaTime);
                }
            }
        }

        protected override bool ShouldSleep() {
            if(lastRotation != transform.rotation) {
                return false;
            }
            return true;
        }

        protected override void UpdateLastValues() {
            lastRotation = transform.rotation;
        }

        void Reset() {
            hasTakenStep = false;
        }
    }
}

/*
 * Drives one character's Animator from its NavMeshAgent and from the static game events for
 * chosen, clicked, found, search start, reset and game end. Each frame, Update eases a normalized
 * Speed parameter and mirrors the Hiding flag. Every instance hears every event, and the handlers
 * compare the passed Lumpy with the one on this object to react by role. Timed poses such as
 * dancing and FoundSomeone end through Invoke, and CancelInvoke runs first so the timer restarts
 * rather than stacking.
 */
using UnityEngine;
using Sylevik.Audio;
using Sylevik.Core;
using Sylevik.Math;

namespace HideSeek
{
    public class LumpyAnimatorController : MonoBehaviour
    {
        public Animator animator { get; set; }
        public UnityEngine.NavMeshAgent agent { get; set; }
        public Lumpy lumpy { get; protected set; }

        public float danceDuration = 7f;

        void OnEnable()
        {
            lumpy = GetComponent<Lumpy>();
            animator = GetComponent<Animator>();
            agent = GetComponent<UnityEngine.NavMeshAgent>();

            Lumpy.onLumpyChosen += OnLumpyChosen;
            Lumpy.onClick += OnLumpyClicked;
            Lumpy.onLumpyFound += OnLumpyFound;
            Lumpy.onSearchBegin += OnSearchBegin;

            ResetGameActions.onReset += OnGameReset;
            EndGameHandler.onStaticGameWillEnd += OnGameWillEnd;
        }

        void OnDisable()
        {
            Lumpy.onLumpyChosen -= OnLumpyChosen;
            Lumpy.onClick -= OnLumpyClicked;
            Lumpy.onLumpyFound -= OnLumpyFound;
            Lumpy.onSearchBegin -= OnSearchBegin;

            ResetGameActions.onReset -= OnGameReset;
            EndGameHandler.onStaticGameWillEnd -= OnGameWillEnd;
        }

        void Update()
        {
            float target = 0f;

            if (agent.speed > 0)
            {
                // Speed becomes the ratio of actual speed to max speed; for example, velocity 10
                // with speed 20 gives 0.5. A max speed of zero leaves the target at 0.
                target = agent.velocity.magnitude / agent.speed;
            }

            // Moves toward the target at rate 10 per second instead of snapping, so starts and
            // stops blend.
            float value = Mathf.Lerp(animator.GetFloat("Speed"), target, 10f * Time.deltaTime);

            animator.SetFloat("Speed", value);

            if (animator.GetBool("Hiding") != lumpy.hiding)
            {
                animator.SetBool("Hiding", lumpy.hiding);
            }
        }

        void OnLumpyChosen(Lumpy lumpy)
        {
            if (this.lumpy == lumpy)
            {
                animator.SetBool("ChosenOne", true);
            }

            // ChoiceMade is set on every character, while ChosenOne is set only on the picked one.
            animator.SetBool("ChoiceMade", true);
        }

        void OnSearchBegin()
        {
            if (lumpy.isTheChosenOne)
            {
                animator.SetBool("Searching", true);
            }
        }

        public void OnLumpyClicked(Lumpy lumpy)
        {
            // Only a hiding character that is not the seeker reacts to its own click.
            if (this.lumpy == lumpy && !this.lumpy.isTheChosenOne && this.lumpy.hiding)
            {
                animator.SetBool("SeeOrBeSeen", true);
            }
        }

        public void OnLumpyFound(Lumpy lumpy)
        {
            if (this.lumpy == lumpy)
            {
                animator.SetTrigger("WasFound");
                animator.SetBool("SeeOrBeSeen", false);
            }
            else if (this.lumpy.isTheChosenOne)
            {
                // The seeker steps 1.5 units toward the found character; a target 6 units away
                // puts the destination a quarter of the way there.
                var dir = lumpy.transform.position - transform.position;

                agent.SetDestination(transform.position + (dir.normalized * 1.5f));

                animator.SetBool("FoundSomeone", true);

                // Cancelling first means a second find within 2 seconds extends the FoundSomeone
                // pose instead of ending it early.
                CancelInvoke("StopFoundSomeone");
                Invoke("StopFoundSomeone", 2f);

                animator.SetBool("SeeOrBeSeen", false);
            }
            else if (!this.lumpy.hiding)
            {
                // Characters already out of hiding celebrate for danceDuration seconds.
                Dance(danceDuration);
            }
        }

        void OnGameWillEnd(float endDuration)
        {
            // A zero duration dances until reset.
            Dance();
        }

        void OnGameReset()
        {
            // Returns the animator parameters to their start values before the Reset trigger
            // fires.
            StopDancing();
            StopFoundSomeone();

            animator.ResetTrigger("ChoiceStart");
            animator.SetBool("ChoiceMade", false);
            animator.SetBool("ChosenOne", false);
            animator.SetBool("Searching", false);
            animator.SetBool("Hiding", false);

            animator.SetTrigger("Reset");
        }

        public void Dance()
        {
            Dance(0f);
        }

        /// <summary>
        /// A duration of zero or less keeps dancing until StopDancing runs; cancelling first drops
        /// any earlier stop time.
        /// </summary>
        public void Dance(float duration)
        {
            CancelInvoke("StopDancing");

            animator.SetBool("Dance", true);

            if (duration > 0f)
            {
                Invoke("StopDancing", duration);
            }
        }

        void StopDancing()
        {
            animator.SetBool("Dance", false);
        }

        void StopFoundSomeone()
        {
            animator.SetBool("FoundSomeone", false);
        }
    }
}

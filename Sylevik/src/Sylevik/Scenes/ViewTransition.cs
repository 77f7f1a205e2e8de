/*
 * Waits out a transition's duration and then runs its completion callback. The base class moves
 * nothing on screen, so subclasses override AnimateInternal to animate the two views.
 * ViewController makes a copy for each animated change and calls Animate with the duration it
 * picked. AnimateShow and AnimateHide choose showDuration or hideDuration themselves.
 */
using UnityEngine;
using System.Collections;

namespace Sylevik.Scenes
{
    public class ViewTransition : MonoBehaviour
    {
        public float showDuration;
        public float hideDuration;

        public virtual void AnimateShow(
            ViewController from, ViewController to,
            System.Action callback)
        {
            Animate(from, to, showDuration, callback);
        }

        public virtual void AnimateHide(
            ViewController from, ViewController to,
            System.Action callback)
        {
            Animate(from, to, hideDuration, callback);
        }

        public virtual void Animate(
            ViewController from, ViewController to,
            float duration,
            System.Action callback)
        {
            StartCoroutine(AnimateInternal(from, to, duration, callback));
        }

        protected virtual IEnumerator AnimateInternal(
            ViewController from, ViewController to,
            float duration,
            System.Action callback)
        {
            yield return new WaitForSeconds(duration);
            if (callback != null)
            {
                callback();
            }
            // Each copy destroys itself after the callback, so one instance serves one transition.
            Destroy(gameObject);
        }
    }
}

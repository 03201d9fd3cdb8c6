/*
 * Extension methods that run an Action after one Unity wait (end of frame, next frame, a number of
 * seconds, or the next fixed update) by starting a coroutine on the given behaviour. The returned
 * Coroutine can be passed to StopCoroutine. Because the coroutine belongs to the behaviour,
 * disabling or destroying the behaviour stops it and the action never runs. A null action is
 * skipped by SafeInvoke.
 */
using System;
using System.Collections;
using UnityEngine;

namespace com.fenvito.blackbox.Utils
{
    public static class MonoBehaviourExtensions
    {
        /// <summary>
        /// The public methods share names with the private iterators; overload resolution separates
        /// them by their leading MonoBehaviour parameter.
        /// </summary>
        public static Coroutine WaitForEndOfFrame(this MonoBehaviour behaviour, Action action)
        {
            return behaviour.StartCoroutine(WaitForEndOfFrame(action));
        }

        public static Coroutine WaitForOneFrame(this MonoBehaviour behaviour, Action action)
        {
            return behaviour.StartCoroutine(WaitForOneFrame(action));
        }

        public static Coroutine WaitForSeconds(this MonoBehaviour behaviour, float seconds, Action action)
        {
            return behaviour.StartCoroutine(WaitForSeconds(seconds, action));
        }

        public static Coroutine WaitForFixedUpdate(this MonoBehaviour behaviour, Action action)
        {
            return behaviour.StartCoroutine(WaitForFixedUpdate(action));
        }

        private static IEnumerator WaitForEndOfFrame(Action action)
        {
            yield return new WaitForEndOfFrame();

            action.SafeInvoke();
        }

        private static IEnumerator WaitForOneFrame(Action action)
        {
            // Yielding null resumes after the next frame's Update.
            yield return null;

            action.SafeInvoke();
        }

        private static IEnumerator WaitForSeconds(float seconds, Action action)
        {
            // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the action waits until
            // the time scale rises.
            yield return new WaitForSeconds(seconds);

            action.SafeInvoke();
        }

        private static IEnumerator WaitForFixedUpdate(Action action)
        {
            yield return new WaitForFixedUpdate();

            action.SafeInvoke();
        }
    }
}

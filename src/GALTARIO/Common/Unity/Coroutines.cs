/*
 * Static helpers for running actions and coroutines. They run on a lazily created "_Coroutines"
 * GameObject unless an owner MonoBehaviour is given. A delayed action yields the given
 * YieldInstruction once and then invokes the action, so a null wait means the next frame.
 */
using UnityEngine;
using System.Collections;
using GALTARIO.Common.Unity;

namespace GALTARIO.Common.Unity {
    public class Coroutines : MonoBehaviour {
        private static Coroutines _instance = null;

        public static void delayedExecute (YieldInstruction wait, System.Action action) {
            if (_instance == null) {
                _instance = new GameObject ("_Coroutines").AddComponent<Coroutines> ();
            }

            _instance._delayedExecute (wait, action);
        }

        /// <summary>
        /// Runs on the owner instead, so it stops when the owner is disabled or destroyed.
        /// </summary>
        public static void delayedExecute (YieldInstruction wait, System.Action action, MonoBehaviour owner) {
            owner.StartCoroutine (__delayedExecute (wait, action));
        }

        public static void executeOnNextFrame (System.Action action) {
            delayedExecute (null, action);
        }

        /// <summary>
        /// RunCoroutine and KillCoroutine share the host, so KillCoroutine stops only routines
        /// started there, not ones started on an owner.
        /// </summary>
        public static Coroutine RunCoroutine (IEnumerator routine) {
            return Host.StartCoroutine (routine);
        }

        /// <summary>
        /// Does nothing if the host was never created or if routine is null.
        /// </summary>
        public static void KillCoroutine (Coroutine routine) {
            if (_instance != null && routine != null) {
                _instance.StopCoroutine (routine);
            }
        }

        public static Coroutine StartCoroutine (IEnumerator routine, MonoBehaviour owner) {
            return owner.StartCoroutine (routine);
        }

        private static Coroutines Host {
            get {
                if (_instance == null) {
                    _instance = new GameObject ("_Coroutines").AddComponent<Coroutines> ();
                }
                return _instance;
            }
        }

        private void _delayedExecute (YieldInstruction wait, System.Action action) {
            StartCoroutine (__delayedExecute (wait, action));
        }

        /// <summary>
        /// This is static so it can run on either the host or an owner.
        /// </summary>
        private static IEnumerator __delayedExecute (YieldInstruction wait, System.Action action) {
            yield return wait;

            action ();
        }
    }
}

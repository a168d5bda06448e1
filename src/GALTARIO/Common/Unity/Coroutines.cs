using UnityEngine;
using System.Collections;
using GALTARIO.Common.Unity;

namespace GALTARIO.Common.Unity {
    public class Coroutines : MonoBehaviour {
        private static Coroutines _instance = null;

        /// <summary>
        /// Lazily creates a hidden host object the first time; actions run after the given yield
        /// instruction, and are lost if the host is destroyed.
        /// </summary>
        public static void delayedExecute (YieldInstruction wait, System.Action action) {
            if (_instance == null) {
                _instance = new GameObject ("_Coroutines").AddComponent<Coroutines> ();
            }

            _instance._delayedExecute (wait, action);
        }

        private void _delayedExecute (YieldInstruction wait, System.Action action) {
            StartCoroutine (__delayedExecute (wait, action));
        }

        private IEnumerator __delayedExecute (YieldInstruction wait, System.Action action) {
            yield return wait;

            action ();
        }
    }
}

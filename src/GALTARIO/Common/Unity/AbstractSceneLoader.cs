/*
 * Keeps a single scene loader alive. A later duplicate destroys its own GameObject and moves the
 * existing loader to the first sibling position. The first instance registers through the base
 * Awake and then runs the subclass's instantiateComponents.
 */
using UnityEngine;

namespace GALTARIO.Common.Unity {
    public abstract class AbstractSceneLoader : UnitySingleton<AbstractSceneLoader> {

        protected AbstractSceneLoader () {
        }

        protected override void Awake () {

            if (UnitySingleton<AbstractSceneLoader>._instance != null) {
                Destroy (gameObject);
                UnitySingleton<AbstractSceneLoader>._instance.gameObject.transform.SetAsFirstSibling();
            }
            else {

                base.Awake ();

                instantiateComponents ();
            }
        }

        protected abstract void instantiateComponents ();
    }
}

/*
 * A singleton of one-call helpers that take a GameObject or an amount. It toggles activity with
 * logging, enables or disables every Animator under an object, and moves an object out of the way.
 * It also forwards score messages to ScoreFlashProxy and resource amounts to GameResources.
 */
using EVDEFEN.Common;
using EVDEFEN.Common.Game;
using EVDEFEN.Common.UI.Window;
using UnityEngine;
using GALTARIO.Util;

namespace EVDEFEN.Common.UI.Util
{
    public class GameObjectHelper : UnitySingleton<GameObjectHelper>
    {

        private static GALTARIO.Util.Logger logger = LogManager.GetCurrentClassLogger();

        public void Activate(GameObject go)
        {
            // The logged activeInHierarchy is the state before the change.
            logger.Log("Activate '{0}' activeInHierarchy={1}", UnityBehaviour.GetHierarchy(go), go.activeInHierarchy);
            go.SetActive(true);
        }

        public void Deactivate(GameObject go)
        {
            logger.Log("Deactivate '{0}' activeInHierarchy={1}", UnityBehaviour.GetHierarchy(go), go.activeInHierarchy);
            go.SetActive(false);
        }

        public void ActivateAnimatorsFor(GameObject go)
        {
            // Flips the Animators' enabled flags and leaves their GameObjects' active states as
            // they are.
            logger.Log("ActivateAnimatorsFor '{0}'", UnityBehaviour.GetHierarchy(go));
            SetActiveByType<Animator>(go, true);
        }

        public void DeactivateAnimatorsFor(GameObject go)
        {
            logger.Log("DeactivateAnimatorsFor '{0}'", UnityBehaviour.GetHierarchy(go));
            SetActiveByType<Animator>(go, false);
        }

        public void ScoreFlash(string message)
        {
            // The message is dropped when the scene has no ScoreFlash.
            ScoreFlashProxy.PushLocal(message);
        }

        public void MoveAway(GameObject go)
        {
            // Places the object at 10240 on every axis and then deactivates it.
            const int moveAmount = 10240;
            go.transform.position = new Vector3(moveAmount, moveAmount, moveAmount);
            go.SetActive(false);
        }

        public void AddGold(int amount) 
        {
            GameResources.addGold(amount);
        }

        public void AddSalvage(int amount) 
        {
            GameResources.addSalvage(amount);
        }

        public void AddTech(int amount) 
        {
            GameResources.addTech(amount);
        }

        private void SetActiveByType<T>(GameObject go, bool newState)
        {
            // Searches go and all its descendants, inactive ones included. Matches that are not
            // Behaviours are skipped, because only Behaviour has enabled.
            Component[] components = go.GetComponentsInChildren(typeof(T), true);
            logger.Log("SetActiveByType components.Length={0}", components.Length);
            for (int n = 0; n < components.Length; n++)
            {
                Behaviour component = components[n] as Behaviour;
                if (component != null)
                {
                    component.enabled = newState;
                }
            }
        }

    }
}

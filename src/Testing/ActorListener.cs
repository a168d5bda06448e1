/*
 * Tracks the local player's BaseActor through the TypeConnector topic and messages its own object
 * and children when that actor activates or deactivates.
 */
using UnityEngine;
using GALTARIO.Common.Core;
using GALTARIO.Game.Actor;

namespace Testing
{
    public class ActorListener : MonoBehaviour
    {
        public BaseActor instance;

        private void Awake()
        {
            TypeConnector<BaseActor>.Instance.SubscribeToTopic(OnActivated);
        }

        private void OnDestroy()
        {
            TypeConnector<BaseActor>.Instance.UnsubscribeFromTopic(OnActivated);
        }

        /// <summary>
        /// Events for non-local actors are ignored. Receivers are optional, so objects without
        /// OnBaseActor or NoBaseActor methods cause no error.
        /// </summary>
        private void OnActivated(BaseActor instance, bool activated)
        {
            if(instance.isLocal)
            {
                if(activated)
                {
                    this.instance = instance;
                    BroadcastMessage("OnBaseActor", this.instance, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    this.instance = null;
                    BroadcastMessage("NoBaseActor", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}

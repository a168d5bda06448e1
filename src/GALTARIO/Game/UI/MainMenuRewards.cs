/*
 * Holds the local player's gameplay rewards and applies them when LeaveGame is called. It
 * subscribes to BaseActor activation once in Start, keeps the rewards of the latest local actor
 * activated, and drops the subscription in OnDestroy.
 */
using UnityEngine;
using GALTARIO.Common.Core;
using GALTARIO.Game.Actor;
using GALTARIO.Util;
namespace GALTARIO.Game.UI
{
    public class MainMenuRewards : MonoBehaviour
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        public GameplayRewards rewards;

        private bool _registered = false;
        void Start()
        {
            logger.Log("Start");
            if (!_registered)
            {
                _registered = true;
                TypeConnector<BaseActor>.Instance.SubscribeToTopic(OnBaseActor);
            }
        }
        void OnDestroy()
        {
            if (_registered)
            {
                TypeConnector<BaseActor>.Instance.UnsubscribeFromTopic(OnBaseActor);
                _registered = false;
            }
        }

        void OnBaseActor(BaseActor instance, bool activated)
        {
            logger.Log("OnBaseActor instance={0} activated={1} rewards={2}", instance, activated, rewards);
            if (activated && instance.isLocal)
            {
                rewards = instance.rewards;
            }
        }

        public void LeaveGame()
        {
            logger.Log("LeaveGame rewards={0}", rewards);
            // If no local actor has been activated since Start, nothing is applied.
            if (rewards != null)
            {
                rewards.ApplyRewards();
            }
        }
    }
}

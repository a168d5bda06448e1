/*
 * Fills the game-over screen with the local player's match results and can pay out an extra share
 * of them as an ad bonus. Render reads the rewards object of the room manager's local player,
 * writes kills, tech and nano points, and shows a level-up line only when the pilot levelled up.
 * ApplyAdBonus reuses that rewards object, adds the bonus to the wallet, saves, and redisplays the
 * totals through SetRewardValues.
 */
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.UI;
using GALTARIO.Game.Actor;
using static GALTARIO.Game.Model.Storage;
using GALTARIO.Game.Scene;

namespace GALTARIO.Game.UI
{
    public class GameOverRewards : UITemplate
    {
        public Text LvlUpInfo;
        public Text TechLabel;
        public Text NanoLabel;
        public Text KillLabel;
        public GameObject ShareReplayButton;
        private string LvlUpText = "ingame.aftermath.label.lvlup";
        public float AdBonus = .5f; // share of the match rewards that the game-over ad adds
        GameplayRewards rewards;

        public override void Render()
        {
            ScoreFlashProxy.Hide();
            if (ShareReplayButton != null)
            {
                // The share-replay button is shown only while replay recording is enabled in local
                // settings.
                if (LocalSettings.GetInfo().RecordReplayEnabled)
                {
                    ShareReplayButton.SetActive(true);
                }
                else
                {
                    ShareReplayButton.SetActive(false);
                }
            }
            
            LvlUpInfo.text = string.Empty;

            rewards = RoomManager.getRoomManager().GetLocalPlayer().rewards;

            KillLabel.text = rewards.KillCount.ToString();

            SetRewardValues(rewards.TechRewardPoints, rewards.NanoRewardPoints);

            if(rewards.pilotLevelUp)
            {
                // The level-up panel is the text's parent, so the whole panel is toggled, not just
                // the text.
                LvlUpInfo.transform.parent.gameObject.SetActive(true);
                LvlUpInfo.text = Localization.Format(LvlUpText, PlayerSelection.Pilot.PilotName, PlayerSelection.Pilot.GetInfo().Level);
            }
            else
            {
                LvlUpInfo.transform.parent.gameObject.SetActive(false);
            }
        }

        public void SetRewardValues(int tech, int nano)
        {
            TechLabel.text = tech.ToString();
            NanoLabel.text = nano.ToString();
        }

        /// <summary>
        /// Pays the ad bonus into the wallet and shows the rewards with the bonus added.
        /// </summary>
        public void ApplyAdBonus()
        {
            // If Render has not run yet, the rewards are fetched the same way Render fetches them.
            if (rewards == null)
            {
                rewards = RoomManager.getRoomManager().GetLocalPlayer().rewards;
            }
            // The bonus is truncated toward zero: 125 tech points at AdBonus 0.5 give 62, and 187
            // is then shown.
            int techBonus = (int)(rewards.TechRewardPoints * AdBonus);
            int nanoBonus = (int)(rewards.NanoRewardPoints * AdBonus);
            GALTARIO.Common.Model.SmartModel.AddToWallet(techBonus, nanoBonus, 0);
            GALTARIO.Game.Model.Storage.SaveGame();
            // Shown totals come from the unchanged reward values plus the bonus.
            SetRewardValues(rewards.TechRewardPoints + techBonus, rewards.NanoRewardPoints + nanoBonus);
        }
    }
}

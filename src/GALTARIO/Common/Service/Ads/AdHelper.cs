using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using GALTARIO.Game.Model; // for Storage
using GALTARIO.Game.Actor; // for GameplayRewards
using GALTARIO.Game.Scene; // for RoomManager
using GALTARIO.Game.UI; // for GameOverRewards

using GALTARIO.Common.UI.Window; // for WindowManager
using GALTARIO.Common.Unity; // for UnitySingleton

namespace GALTARIO.Common.Service.Ads
    {
    public class AdHelper : MonoBehaviour
        {
        private GameObject AdButton;

        [SerializeField] private int TechAdReward  = 150;
        [SerializeField] private int NanoAdReward  = 450;
        [SerializeField] private float AftermathBonus = .5f; // bonus with Ad, in percentage of the total

        /// <summary>
        /// The handler is added before the ad is shown and removes itself only when the ad
        /// finishes. If the ad is skipped or fails, it stays subscribed, but each call removes it
        /// before adding it again, so a later ad pays the reward only once.
        /// </summary>
        public void GameOverAds()
            {
            if ( ServiceLocator.Ads != null && ServiceLocator.Ads.IsReady() )
                {
                (( AdsManager )ServiceLocator.Ads).OnAdShown -= GiveRewardInGameOver;
                (( AdsManager )ServiceLocator.Ads).OnAdShown += GiveRewardInGameOver;

                ServiceLocator.Ads.ShowAd();
                }
            }

        public void MainMenuAds()
            {
            if ( ServiceLocator.Ads != null && ServiceLocator.Ads.IsReady() )
                {
                (( AdsManager )ServiceLocator.Ads).OnAdShown -= GiveRewardInMainMenu;
                (( AdsManager )ServiceLocator.Ads).OnAdShown += GiveRewardInMainMenu;

                ServiceLocator.Ads.ShowAd();
                }
            }

        public void GiveRewardInMainMenu()
            {            
            (( AdsManager )ServiceLocator.Ads).OnAdShown -= GiveRewardInMainMenu;

            // add some techpoints and nanoparts (should this be part of some API?)
            GALTARIO.Common.Model.SmartModel.AddToWallet( TechAdReward, NanoAdReward, 0 );

            // and show message as well (really needed? summarize message while collecting with fireworks?)
            UnitySingleton< WindowManager >.Instance.ShowModal ( "menu.gameend.adpopup.title", Localization.Format ("menu.gameend.adpopup.mex", TechAdReward, NanoAdReward ) );

            // set flag to notify ad is no longer ready in later sessions (just one time per session)
            Storage.GameFlags.GetInfo ().NextAdTimestamp = System.DateTime.UtcNow.AddHours ( 3 ).Ticks;
            Storage.SaveGame ();
            }

        public void GiveRewardInGameOver()
            {
            (( AdsManager )ServiceLocator.Ads).OnAdShown -= GiveRewardInGameOver;


            GameplayRewards rewards = RoomManager.getRoomManager ().GetLocalPlayer ().rewards;

            // calculate bonus first (not sure what we should do with decimal wallet points anyway)
            int techBonus = ( int ) ( rewards.TechRewardPoints * AftermathBonus );
            int nanoBonus = ( int ) ( rewards.NanoRewardPoints * AftermathBonus );

            // add some techpoints and nanoparts (should this be part of some API?)
            GALTARIO.Common.Model.SmartModel.AddToWallet ( techBonus, nanoBonus, 0 );

            Storage.SaveGame ();

            // notify UI of changes
            GameOverRewards ui = GetComponentInParent< GameOverRewards > ();
            // The screen shows the base rewards plus the bonus, while only the bonus is added to
            // the wallet here.
            ui.SetRewardValues ( rewards.TechRewardPoints + techBonus, rewards.NanoRewardPoints + nanoBonus );

            // and show message as well (really needed? summarize message while collecting with fireworks?)
            UnitySingleton< WindowManager >.Instance.ShowModal ( "menu.gameend.adpopup.title", Localization.Format ("menu.gameend.adpopup.mex", techBonus, nanoBonus ) );

            // hide ad button
            if ( AdButton == null ) AdButton = gameObject;
            AdButton.SetActive ( false );
            }

        public void Deselected()
            {
            // ensures onscreen button remains in 'normal' state when popup message is displayed (or when pressing the button with keyboard/controller)
            Button btn =    GetComponent< Button > ();
            btn.Select (); // select by default, will be deselected onEvent
            }
        }
    }

/*
 * Turns game happenings into GameAnalytics events. Most calls build a colon-separated design event
 * name and send it through one funnel, purchases become Google Play business events, and level
 * calls become progression events keyed by the stored LevelModel's Id. It also tracks whether a
 * game is running, so that a Photon disconnect during play is reported as an aborted game. That
 * report only works after Initialize has registered the listener.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GameAnalyticsSDK;
using GALTARIO.Common.Model;
using GALTARIO.Common.Service;
using GALTARIO.Game.Model;
using UnityEngine;

namespace GALTARIO.Game.Service
{
    public class AnalyticsEvents : IAnalytics
    {
        /// <summary>
        /// Enum member names become parts of event names when formatted, as in PlayerKillCounters
        /// and GameUpgraded.
        /// </summary>
        public enum AdRequest
        {
            Request, Fill, NoFill, Error
        };

        public enum AdShow
        {
            Show, Finished, Skipped, Error
        };

        public enum ApplicationCategory
        {
            Upgrade
        };

        public enum ButtonCategory
        {
            VideoAd, Social, Marketing, UI, InGameUI
        };

        public enum ButtonName
        {
            Ad8h, Ad3h, AdAM, MenuAM, ShareAM, AdComic, DismissComic, LeaveTutorial, LeaveGame
        };

        public enum PlayerAction
        {
            AbortGame, EndGame, StartGame
        };

        public enum RoomAction
        {
            Create
        };

        public enum StatCategory
        {
            Tutorial, VideoAd, WindowShown, Kill
        };

        public enum StatPredicate
        {
            AfterMath, Bots, Ended, Players, Started
        };

        private const int GA_MAX_SEGMENT_LEN = 16;

        /// <summary>
        /// isPlaying is true only while the last player event sent was StartGame;
        /// lastPlayerCategory suppresses repeats.
        /// </summary>
        private bool isPlaying = false;
        private string lastPlayerCategory = null;


        public void Initialize()
        {
            // Without a Photon service no listener is added, so aborted games are not reported.
            if (GALTARIO.Common.Service.ServiceLocator.Photon != null)
            {
                ServiceLocator.Photon.AddPeerStateListener(peerStateListener);
            }
        }

        private void peerStateListener()
        {
            // AbortGame is reported only after StartGame was recorded and the client has left its
            // room while disconnecting or disconnected. PlayerEvent then clears isPlaying, so
            // later callbacks send nothing more.
            if (isPlaying && !PhotonNetwork.inRoom)
            {
                if (PhotonNetwork.connectionStateDetailed == PeerState.Disconnecting
                    || PhotonNetwork.connectionStateDetailed == PeerState.Disconnected)
                {
                    PlayerEvent(PlayerAction.AbortGame.ToString());
                }
            }
        }

        public void ButtonClicked(string category, string name)
        {
            NewDesignEvent(string.Format("Button:{0}:{1}", category, name));
        }

        public void PlayerEvent(string category)
        {
            // Consecutive duplicates are dropped: StartGame, StartGame, EndGame sends two events,
            // and isPlaying ends up false.
            if (lastPlayerCategory != category)
            {
                NewDesignEvent(string.Format("Player:{0}", category));
                isPlaying = category == PlayerAction.StartGame.ToString();
                lastPlayerCategory = category;
            }
        }

        public void RoomEvent(string category, float priority)
        {
            // The cast truncates, so a priority of 2.9 is sent as 2.
            NewDesignEvent(string.Format("Room:{0}:{1}", category, (int)priority));
        }

        public void GameUpgraded(string from, string to)
        {
            NewDesignEvent(string.Format("Application:{0}:{1}:{2}", ApplicationCategory.Upgrade, from, to));
        }

        public void ReportStatistic(string category, string name)
        {
            NewDesignEvent(string.Format("Stats:{0}:{1}", category, name));
        }

        public void PlayerKillCounters(int playerKills, int netbotKills)
        {
            // Sends two valued events, Stats:Kill:Players and Stats:Kill:Bots, which carry the two
            // counts.
            NewDesignEvent(string.Format("Stats:{0}:{1}", StatCategory.Kill, StatPredicate.Players), playerKills);
            NewDesignEvent(string.Format("Stats:{0}:{1}", StatCategory.Kill, StatPredicate.Bots), netbotKills);
        }

        public void RewardedVideo(string action, string result)
        {
            NewDesignEvent(string.Format("RewVid:{0}:{1}", action, result));
        }


        public void Purchase(string productId, string storeId, float price, string receipt)
        {
            // Delegates with a null signature.
            Purchase(productId, storeId, price, receipt, null);
        }

        public void Purchase(string productId, string storeId, float price, string receipt, string signature)
        {
            // The price becomes a truncated whole number of hundredths, so 2.5 gives 250. The
            // currency and product type come from the ProductModel found by the parsed productId.
            int eventValue = (int)(price * 100);
            ProductModel m = Storage.GetProduct(ID.StrToID(productId));
            GameAnalytics.NewBusinessEventGooglePlay(m.CurrencyCode, eventValue, m.ProductType, m.Id.ToString(), storeId, receipt, signature);
        }

        #region Game Levels

        public void LevelStarted(string levelId)
        {
            LevelModel m = Storage.GetLevel(ID.StrToID(levelId));
            // The level string is parsed to an ID, and the stored model's Id is what gets
            // reported, not the raw string.
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, m.Id);
        }

        public void LevelCompleted(string levelId)
        {
            LevelModel m = Storage.GetLevel(ID.StrToID(levelId));
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, m.Id);
        }

        public void LevelGameOver(string levelId)
        {
            LevelModel m = Storage.GetLevel(ID.StrToID(levelId));
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, m.Id);
        }

        /// <summary>
        /// Both start and quit send no event.
        /// </summary>
        public void GameStart()
        {
        }

        public void GameQuit()
        {
        }

        #endregion

        #region Error

        public void Error(ErrorSeverity severity, string message)
        {
            GAErrorSeverity sev;
            // Each known severity maps one-to-one; any other value is reported as Critical.
            switch (severity)
            {
                case ErrorSeverity.ErrorSeverityInfo:
                    sev = GAErrorSeverity.Info;
                    break;
                case ErrorSeverity.ErrorSeverityDebug:
                    sev = GAErrorSeverity.Debug;
                    break;
                case ErrorSeverity.ErrorSeverityWarning:
                    sev = GAErrorSeverity.Warning;
                    break;
                case ErrorSeverity.ErrorSeverityError:
                    sev = GAErrorSeverity.Error;
                    break;
                default:
                    sev = GAErrorSeverity.Critical;
                    break;
            }
            GameAnalytics.NewErrorEvent(sev, message);
        }

        #endregion

        #region GA Events

        private void NewDesignEvent(string eventName)
        {
            _NewDesignEvent(eventName, null);
        }

        private void NewDesignEvent(string eventName, int eventValue)
        {
            _NewDesignEvent(eventName, eventValue);
        }

        /// <summary>
        /// All design events pass through here. The int overload widens its value to float, and a
        /// null value sends the event without one.
        /// </summary>
        private void _NewDesignEvent(string eventName, float? eventValue)
        {
            if (eventValue.HasValue)
            {
                GameAnalyticsSDK.Events.GA_Design.NewEvent(eventName, eventValue.Value);
            }
            else
            {
                GameAnalyticsSDK.Events.GA_Design.NewEvent(eventName);
            }
        }

#endregion
    }
}

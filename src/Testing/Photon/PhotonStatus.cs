/*
 * Builds a one-line status text for the Photon connection, the player name and the room, and shows
 * it in a UI Text on the same object. Other components call updateStatus after room or player
 * changes; it refreshes the three parts, joins them and logs the result through a filter created
 * in Awake. reallyDisconneted stays true until the first Connecting or Connected state. Before any
 * attempt, the text prompts for the start key; afterwards it shows Photon's detailed state.
 */
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Unity;
using GALTARIO.Util;
using Logger = GALTARIO.Util.Logger;

namespace Testing.Photon
{
    public class PhotonStatus : UnitySingleton<PhotonStatus>
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Example: connected as Bob in room R1, with game version 1.0 and 2 of 4 players, the text
        /// is " Bob:R1-1 2/4", led by the empty connection part.
        /// </summary>
        private const string format = "{0} {1}{2}";

        public Text displayText;

        private string connectionState;
        private string roomState;
        private string playerState;
        private bool reallyDisconneted = true;

        [HideInInspector]
        public KeyCode testStartPhotonKey;

        protected override void Awake()
        {
            base.Awake();
            // The key is copied from StartPhotonTest's static field, which that class sets in its
            // own Awake, so the value shown depends on which Awake ran first.
            testStartPhotonKey = StartPhotonTest.StartPhotonKey;
            // The Text must sit on this same object; any inspector value of displayText is
            // replaced here.
            displayText = GetComponent<Text>();
            displayText.text = "Wait...";
            
            // filter is static, so the Awake of a later instance replaces it, and updateStatus
            // needs it to have been set.
            filter = new LogDuplicateFilter(logger);
        }
        private static LogDuplicateFilter filter;

        public void updateStatus()
        {
            updateConnectionState();
            updateRoomState();
            updatePlayerState();

            displayText.text = string.Format(format, connectionState, playerState, roomState);

            filter.Log(displayText.text);
        }

        private void updateConnectionState()
        {
            if (PhotonNetwork.offlineMode == true)
            {
                connectionState = "Offline";
            }
            else
            {
                switch (PhotonNetwork.connectionState)
                {
                    // Both not-yet-connected states show the start prompt only until a connection
                    // has been attempted.
                    case ConnectionState.Disconnected:
                    case ConnectionState.InitializingApplication:
                        if (reallyDisconneted == true)
                        {
                            connectionState = string.Format("Disconnected, press {0} to start", testStartPhotonKey);
                        }
                        else
                        {
                            // After a connection has existed, a disconnect shows Photon's detailed
                            // state instead of the prompt.
                            connectionState = PhotonNetwork.connectionStateDetailed.ToString();                            
                        }
                        break;
                    case ConnectionState.Connecting:
                        if (reallyDisconneted == true)
                        {
                            reallyDisconneted = false;
                        }
                        connectionState = PhotonNetwork.connectionStateDetailed.ToString();
                        break;
                    case ConnectionState.Connected:
                        if (reallyDisconneted == true)
                        {
                            reallyDisconneted = false;
                        }
                        connectionState = string.Empty;
                        break;
                    case ConnectionState.Disconnecting:
                        connectionState = "Disconnecting";
                        break;
                    default:
                        // Any other state is shown as a question mark followed by its raw value.
                        connectionState = string.Format("?={0}", PhotonNetwork.connectionState);
                        break;
                }
            }
        }

        private void updateRoomState()
        {
            if (PhotonNetwork.offlineMode == true)
            {
                roomState = null;
            }
            else if (PhotonNetwork.room != null)
            {
                // Every ".0" in the game version is removed, so 1.0 shows as 1.
                roomState = string.Format(":{0}-{1} {2}/{3}", PhotonNetwork.room.name,
                    PhotonNetwork.gameVersion.Replace(".0", string.Empty), PhotonNetwork.room.playerCount,
                        PhotonNetwork.room.maxPlayers);
            }
            else
            {
                roomState = null;
            }
        }

        private void updatePlayerState()
        {
            // The player name appears only while connected; a null part formats as nothing.
            if (PhotonNetwork.connectionState == ConnectionState.Connected)
            {
                playerState = string.Format("{0}", PhotonNetwork.playerName);
            }
            else
            {
                playerState = null;
            }
        }
    }
}

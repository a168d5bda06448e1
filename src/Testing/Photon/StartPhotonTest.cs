/*
 * Turns on the connector's auto-connect on its first Update and then disables itself until restart
 * enables it again with auto-connect off. The start key is copied from the inspector into a static
 * field that PhotonStatus reads. Offline mode is switched on in Start when allowed, and switched
 * off just before connecting when not.
 */
using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;
using GALTARIO.Util;
using Logger = GALTARIO.Util.Logger;

namespace Testing.Photon
{
    public class StartPhotonTest : UnitySingleton<StartPhotonTest>
    {
        public ConnectAndJoinRandomTest connetor;
        public bool AllowOfflineMode;
        public static KeyCode StartPhotonKey = KeyCode.P;

        [SerializeField] private KeyCode _startPhotonKey = KeyCode.P;

        protected override void Awake()
        {
            base.Awake();
            StartPhotonKey = _startPhotonKey;
        }

        protected override void Start()
        {
            base.Start();
            if (AllowOfflineMode && PhotonNetwork.offlineMode != true)
            {
                Debug.Log("SET PhotonNetwork.offlineMode = true");
                PhotonNetwork.offlineMode = true;
            }
        }

        void Update()
        {
            startPhoton();
        }

        public void restart()
        {
            // Auto-connect is turned off here and turned on again by the next Update once the
            // component is enabled.
            connetor.AutoConnect = false;
            enabled = true;
        }

        private void startPhoton()
        {
            if (!AllowOfflineMode && PhotonNetwork.offlineMode == true)
            {
                PhotonNetwork.offlineMode = false;
            }
            connetor.AutoConnect = true;
            // Disabling the component stops Update, so auto-connect is set only once per restart.
            enabled = false;
        }
    }
}

/*
 * Builds the game-wide settings models: four default ones keyed from ID.General and ID.Settings,
 * then a GameConfig holding server and store links, one PvP room setup and network naming rules.
 * All five models go to the callback within the same call. The room setup allows 6 players and 4
 * net bots and needs at least 2 players. It places new objects at -Vector3.up * 100, which is (0,
 * -100, 0). Rooms are named from the composite format string room{0}, so number 42 would give
 * room42, with maxRoomNumber set to 100000.
 */
using System.Collections.Generic;
using UnityEngine;
using GALTARIO.Common;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model.Loader
{
    public class SettingsModelLoader : ModelLoader
    {
        /// <summary>
        /// Each access returns a fresh loader with no shared state.
        /// </summary>
        public static SettingsModelLoader Get
        {
            get { return new SettingsModelLoader(); }
        }

        public override void LoadModels(LoadCallback onModelsLoaded)
        {
            var result = new List<IModel>();

            // WalletModel and LocalSettings are keyed here by ID.General.Wallet and
            // ID.Settings.LocalSettings, not by the ID.Models entries the meta loader uses.
            result.Add(new PlayerSelection(ID.General.PlayerSelection));
            result.Add(new WalletModel(ID.General.Wallet));
            result.Add(new LocalSettings(ID.Settings.LocalSettings));
            // GameFlags and PlayerSelection, like the wallet, are built with defaults only; every
            // configured value sits in the GameConfig that follows.
            result.Add(new GameFlags(ID.General.GameFlags));

            // General game level configuration
            result.Add(new GameConfig(ID.General.GameConfig)
            {
                ApiServerAddress = "http://www.game-server.example/api/",

                BundleIdentifier = "com.example.galtario01gp",
                GameVersion = "1.1.1",
                GameBinaryVersion = "e8634d94564bf0013ca0f484ffe1815c",
                GamePlatform = "Google",

                GameStoreUrl = "https://play.google.com/store/apps/details?id=com.example.galtario01gp",
                CompanyUrl = "http://www.game-server.example/",
                CompanyFacebookUrl = "https://www.facebook.com/example-studio/",
                GameFacebookUrl = "https://www.facebook.com/example-game/",
                GameFacebookPageId = "FACEBOOK_PAGE_ID",
                ComicAmazonUrl = "http://www.amazon.com/gp/aw/d/B010NYYX1Y/ref=mp_s_a_1_41?qid=1455623550&sr=8-41&pi=AC_SX236_SY340_QL65&keywords=Void+of+heroes",

                Room1 = new RoomSettings
                {
                    roomType = GALTARIO.Game.Service.PhotonPUN.PhotonRoom.PvP,
                    maxPlayers = 6,
                    maxNetBots = 4,
                    gamePlayTimeMins = 5,
                    gameCloseTimeMins = 4,
                    netbotDisableTimeSeconds = 5,
                    minPlayersToPlay = 2,
                    stagingWaitTimeSeconds = 10,
                    respawnPlayerWaitTimeSeconds = 5,
                    respawnNetbotWaitTimeSecondsN = 10,
                    managerPollingInterval = 0.25f,
                    spawnPointReleaseDelay = 5.0f,
                    spawnPointReservationTime = -1.0f,
                    instantiationPosition = -Vector3.up * 100,
                    instantiationOffset = new Vector3(0, 0, 10)
                },
                NetworkGame = new NetworkGameSettings
                {
                    PhotonGameVersion = getPhotonVersion(),
                    maxRoomNumber = 100000,
                    roomNameTemplate = "room{0}"
                }
            });

            // Passing null skips delivery, but the models are still built.
            if (onModelsLoaded != null)
                onModelsLoaded(result);
        }
        private static string getLocalizedString(string localizationKey, string defaultValue)
        {
            var localizedString = Localization.Exists(localizationKey) ? Localization.Get(localizationKey) : null;
            if (string.IsNullOrEmpty(localizedString))
            {
                localizedString = defaultValue;
            }
            return localizedString;
        }

        /// <summary>
        /// The constant returned here becomes NetworkGame.PhotonGameVersion in the GameConfig
        /// above.
        /// </summary>
        private static string getPhotonVersion()
        {
            return "GALTARIO04";
        }
    }
}

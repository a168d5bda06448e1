/*
 * Supplies a fixed, hard-coded catalogue of level definitions instead of loading them from
 * anywhere. LoadModels builds twelve LevelModel entries, each keyed by an ID in the LEVEL
 * collection and naming the Unity scene to open. It passes the list to the callback synchronously
 * before returning.
 */
namespace GALTARIO.Game.Model.Loader {

    using System.Collections.Generic;
    using GALTARIO.Common.Model;

    public class LevelModelLoader : ModelLoader {

        /// <summary>
        /// Used as the collection type of every ID built below; reassigning it before LoadModels
        /// changes the type those IDs carry.
        /// </summary>
        public ModelCollectionType ModelType = ModelCollectionType.LEVEL;

        /// <summary>
        /// Returns a fresh loader on every access, so nothing built here is cached between calls.
        /// </summary>
        public static LevelModelLoader Get { get { return new LevelModelLoader(); } }

        public LevelModelLoader() { }

        public override void LoadModels(LoadCallback onModelsLoaded) {
            // Entries are added in the order written, which is the order the callback sees.
            List<IModel> models = new List<IModel>();

            // This menu entry is the only one whose Type is MENU; the rest are MULTIPLAYER or left
            // unset.
            models.Add(new LevelModel(new ID("Level.Menu.Main", ModelType)) {
                LevelName = "Main Menu",
                Description = "Default Main Menu",
                UnitySceneName = "MainMenu",
                Type = LevelType.MENU
            });

            models.Add(new LevelModel(new ID("Area01ThePassage", ModelType)) {
                Description = "Initial pvp level",
                LevelName = "Area01ThePassage",
                UnitySceneName = "Area01ThePassage",
                Type = LevelType.MULTIPLAYER
            });

            models.Add(new LevelModel(new ID("Area02TheDeep", ModelType)) {
                Description = "Second pvp level",
                LevelName = "Area02TheDeep",
                UnitySceneName = "Area02TheDeep",
                Type = LevelType.MULTIPLAYER
            });

            // No Type is set here or on the two single-player entries, so they keep whatever
            // default LevelModel assigns.
            models.Add(new LevelModel(new ID("Area00Tutorial", ModelType)) {
                Description = "Tutorial level",
                LevelName = "Area00Tutorial",
                UnitySceneName = "Area00Tutorial"
            });

            models.Add(new LevelModel(new ID("Area03TheNexus", ModelType)) {
                Description = "pvp level 03",
                LevelName = "Area03TheNexus",
                UnitySceneName = "Area03TheNexus",
                Type = LevelType.MULTIPLAYER
            });

            models.Add(new LevelModel(new ID("Area04StowedAway", ModelType)) {
                Description = "pvp level 04",
                LevelName = "Area04StowedAway",
                UnitySceneName = "Area04StowedAway",
                Type = LevelType.MULTIPLAYER
            });

            // Shares its scene and name with Area01ThePassage but has its own ID, so two IDs
            // resolve to the same Unity scene.
            models.Add(new LevelModel(new ID("Level.Network.Test", ModelType)) {
                Description = "PVP test level",
                LevelName = "Area01ThePassage",
                UnitySceneName = "Area01ThePassage",
                Type = LevelType.MULTIPLAYER
            });

            models.Add(new LevelModel(new ID("PhotonGameTest", ModelType)) {
                Description = "Test level for Photon messaging and general network play",
                LevelName = "PhotonGameTest",
                UnitySceneName = "PhotonGameTest",
                Type = LevelType.MULTIPLAYER
            });

            models.Add(new LevelModel(new ID("PhotonLobbyTest", ModelType)) {
                Description = "Test level for Photon 'Loobby' to start multiplayer game",
                LevelName = "PhotonLobbyTest",
                UnitySceneName = "PhotonLobbyTest",
                Type = LevelType.MULTIPLAYER
            });

            models.Add(new LevelModel(new ID("L.N.PvpArenaTest", ModelType)) {
                Description = "Test level for real death match",
                LevelName = "PvpArenaTest",
                UnitySceneName = "PvpArenaTest",
                Type = LevelType.MULTIPLAYER
            });

            // Test1 and Test2 differ only in ID; both show the same name and load scene
            // Area01Level01.
            models.Add(new LevelModel(new ID("Level.Single.Test1", ModelType)) {
                LevelName = "Single Player Test Level",
                Description = "Test level for single player",
                UnitySceneName = "Area01Level01"
            });

            models.Add(new LevelModel(new ID("Level.Single.Test2", ModelType)) {
                LevelName = "Single Player Test Level",
                Description = "Test level for single player",
                UnitySceneName = "Area01Level01"
            });

            // The list is built even when the callback is null and is then simply dropped.
            if (onModelsLoaded != null) {
                onModelsLoaded(models);
            }
        }
    }
}

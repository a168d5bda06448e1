/*
 * Process-wide registry of all game models, grouped into ModelCollections by the collection type
 * carried in each model's ID, plus saving and loading of their persistent state. The first access
 * to Instance builds the registry: the constructor runs every loader, each feeding AddModelBulk,
 * and LoadDefaults then installs a starting PlayerSelection. Static getters look models up by int
 * or by ID. SaveGame gathers each non-null Info into one GameState and hands it to the Persistence
 * service under a single key. LoadGame reads that state back and pushes each record into the model
 * with the matching ID, then notifies the registered load, save or error listeners from the
 * persistence callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GALTARIO.Common.Model;
using GALTARIO.Common.Service;
using GALTARIO.Game.Model.Loader;

namespace GALTARIO.Game.Model
{
    public class Storage
    {
        /// <summary>
        /// Created on the first Instance access and kept for the life of the process.
        /// </summary>
        private static Storage _instance;
        /// <summary>
        /// These delegates are null until a listener registers, which is why every invocation below
        /// is null-checked.
        /// </summary>
        private Action _onGameSaved;
        private Action _onGameLoaded;
        private Action<string> _onGameError;

        /// <summary>
        /// One collection per ModelCollectionType, keyed by the InCollection of each added model's
        /// ID.
        /// </summary>
        private Dictionary<ModelCollectionType, ModelCollection> _collections;

        /// <summary>
        /// Each loader hands its models to AddModelBulk. The loaders must all run before
        /// LoadDefaults, which resolves pilot, mech, suit and weapon ids through these collections.
        /// </summary>
        private Storage()
        {
            _collections = new Dictionary<ModelCollectionType, ModelCollection>();
            SkillModelLoader.Get.LoadModels(AddModelBulk);
            UpgradeModelLoader.Get.LoadModels(AddModelBulk);
            MechLineModelLoader.Get.LoadModels(AddModelBulk);
            PilotModelLoader.Get.LoadModels(AddModelBulk);
            WeaponModelLoader.Get.LoadModels(AddModelBulk);
            MechModelLoader.Get.LoadModels(AddModelBulk);
            SuitModelLoader.Get.LoadModels(AddModelBulk);
            SettingsModelLoader.Get.LoadModels(AddModelBulk);
            LevelModelLoader.Get.LoadModels(AddModelBulk);
            ProductModelLoader.Get.LoadModels(AddModelBulk);
        }

        /// <summary>
        /// The whole GameState is saved and loaded under this one key, so changing it leaves
        /// existing saves unfound.
        /// </summary>
        private static string SAVE_GAME_ID = "gamedata";

        #region modelAccess

        #region Public Static



        /// <summary>
        /// The int overloads do no default check: they return null when no collection of that type
        /// exists, and otherwise return what the collection yields for the id.
        /// </summary>
        static public WeaponModel GetWeapon(int id) { return Instance.GetModel<WeaponModel>(ModelCollectionType.WEAPONS, id); }
        static public PilotModel GetPilot(int id) { return Instance.GetModel<PilotModel>(ModelCollectionType.PILOTS, id); }
        static public MechModel GetMech(int id) { return Instance.GetModel<MechModel>(ModelCollectionType.MECHS, id); }
        static public SuitModel GetSuit(int id) { return Instance.GetModel<SuitModel>(ModelCollectionType.SUITS, id); }
        static public SkillModel GetSkill(int id) { return Instance.GetModel<SkillModel>(ModelCollectionType.SKILLS, id); }
        static public UpgradeModel GetUpgrade(int id) { return Instance.GetModel<UpgradeModel>(ModelCollectionType.UPGRADES, id); }
        static public MechLineModel GetMechLine(int id) { return Instance.GetModel<MechLineModel>(ModelCollectionType.MECHLINES, id); }
        static public LevelModel GetLevel(int id) { return Instance.GetModel<LevelModel>(ModelCollectionType.LEVEL, id); }
        static public ProductModel GetProduct(int id) { return Instance.GetModel<ProductModel>(ModelCollectionType.PRODUCT, id); }


        /// <summary>
        /// The ID overloads return null for default(ID) without any lookup; other ids are passed on
        /// to the int lookup.
        /// </summary>
        static public WeaponModel GetWeapon(ID id)                { return (id == default(ID)) ? null : Instance.GetModel<WeaponModel>(ModelCollectionType.WEAPONS, id); }
        static public PilotModel GetPilot(ID id)                  { return (id == default(ID)) ? null : Instance.GetModel<PilotModel>(ModelCollectionType.PILOTS, id); }
        static public MechModel GetMech(ID id)                    { return (id == default(ID)) ? null : Instance.GetModel<MechModel>(ModelCollectionType.MECHS, id); }
        static public SuitModel GetSuit(ID id)                    { return (id == default(ID)) ? null : Instance.GetModel<SuitModel>(ModelCollectionType.SUITS, id); }
        static public SkillModel GetSkill(ID id)                  { return (id == default(ID)) ? null : Instance.GetModel<SkillModel>(ModelCollectionType.SKILLS, id); }
        static public UpgradeModel GetUpgrade(ID id)              { return (id == default(ID)) ? null : Instance.GetModel<UpgradeModel>(ModelCollectionType.UPGRADES, id); }
        static public MechLineModel GetMechLine(ID id)            { return (id == default(ID)) ? null : Instance.GetModel<MechLineModel>(ModelCollectionType.MECHLINES, id); }
        static public LevelModel GetLevel(ID id)                  { return (id == default(ID)) ? null : Instance.GetModel<LevelModel>(ModelCollectionType.LEVEL, id); }
        static public ProductModel GetProduct(ID id)              { return (id == default(ID)) ? null : Instance.GetModel<ProductModel>(ModelCollectionType.PRODUCT, id); }


        /// <summary>
        /// Fixed-id singleton models, read straight from the GENERAL and SETTINGS collections.
        /// </summary>
        static public GameFlags GameFlags
        {
            get {
                return Instance.GetModel<GameFlags>(ModelCollectionType.GENERAL, ID.General.GameFlags);
            }
        }

        static public LocalSettings LocalSettings
        {
            get
            {
                return Instance.GetModel<LocalSettings>(ModelCollectionType.SETTINGS, ID.Settings.LocalSettings);
            }
        }

        /// <summary>
        /// The getter is an ID-based lookup cast to PlayerSelection. The setter indexes the
        /// dictionary directly, so it throws KeyNotFoundException unless a collection for that id's
        /// type already exists.
        /// </summary>
        static public PlayerSelection PlayerSelection
        {
            get
            {
                return (PlayerSelection)Storage.GetModel(ID.General.PlayerSelection);
            }
            set
            {
                Instance._collections[ID.General.PlayerSelection.InCollection].AddOrReplaceModel(value);
            }
        }

        static public GameConfig GameConfig
        {
            get
            {
                return GetModel<GameConfig>(ID.General.GameConfig);
            }
        }

        static public WalletModel Wallet
        {
            get
            {
                return GetModel<WalletModel>(ID.General.Wallet);
            }
        }

        /// <summary>
        /// Static and created with the type, independent of Instance and of the loaders.
        /// </summary>
        static public readonly SkillConfig SkillConfig = new SkillConfig();






        /// <summary>
        /// _instance is assigned before LoadDefaults runs. The Storage calls that LoadDefaults
        /// triggers, such as the PlayerSelection setter and the lookups inside selection.Info,
        /// therefore reach this same object instead of building another.
        /// </summary>
        static public Storage Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Storage();
                    _instance.LoadDefaults();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Set to true only by LoadGame when no saved object comes back; nothing in this class sets
        /// it back to false.
        /// </summary>
        static public bool IsFirstTimeEver { get; private set; }

        #endregion

        #region Get Model in Collection

        /// <summary>
        /// Get a synchronous copy of the requested IModel
        /// </summary>
        /// <param name="modelId"></param>
        /// <returns></returns>
        static public IModel GetModel(ID modelId)
        {

            // An ID with no collection type yields null without touching the registry; otherwise
            // the ID goes to the instance lookup by type and int id.
            if (modelId.InCollection == ModelCollectionType.UNASSIGNED) { return null; }

            return Instance.GetModel(modelId.InCollection, modelId);
        }

        /// <summary>
        /// Get a synchronous copy of the requested IModel
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="modelId"></param>
        /// <returns></returns>
        static public T GetModel<T>(ID modelId) where T : IModel
        {
            // The explicit cast throws InvalidCastException if the stored model is of a different
            // type; a null result passes through as null.
            return (T)GetModel(modelId);
        }

        #endregion

        #region Events

        /// <summary>
        /// Subscriptions use delegate combination, so registering the same callback twice makes it
        /// run twice, and each unregister call removes one occurrence.
        /// </summary>
        static public void RegisterLoadListener( Action callback )  { Instance._onGameLoaded += callback;  }
        static public void RegisterSaveListener( Action callback )  { Instance._onGameSaved += callback;   }
        static public void RegisterErrorListener( Action<string> callback )  { Instance._onGameError += callback;   }

        static public void UnregisterLoadListener(Action callback)  { Instance._onGameLoaded -= callback;  }
        static public void UnregisterSaveListener(Action callback)  { Instance._onGameSaved -= callback;   }
        static public void UnregisterErrorListener(Action<string> callback)  { Instance._onGameError -= callback;   }



        #endregion

        #endregion

        /// <summary>
        /// A null list is ignored, so a loader that produces nothing adds no models and creates no
        /// collections.
        /// </summary>
        private void AddModelBulk(List<IModel> models)
        {
            if (models != null)
            {
                for (int i = 0; i < models.Count; ++i)
                {
                    AddModel(models[i]);
                }
            }
        }

        /// <summary>
        /// A collection is created lazily when the first model of its type arrives; placing the
        /// model inside it is left to ModelCollection.AddModel.
        /// </summary>
        private void AddModel(IModel model)
        {
            ModelCollection collection;
            ID id = model.Id;
            if (!_collections.TryGetValue(id.InCollection, out collection))
            {
                collection = new ModelCollection();
                _collections.Add(id.InCollection, collection);
            }

            collection.AddModel(model);
        }


        /// <summary>
        /// Returns null for a type that has no models.
        /// </summary>
        public ModelCollection GetCollection(ModelCollectionType type)
        {
            ModelCollection collection;
            if (_collections.TryGetValue(type, out collection))
            {
                return collection;
            }
            return null;
        }

        /// <summary>
        /// Null when no collection exists for the type; otherwise the collection decides the result
        /// for the id.
        /// </summary>
        public IModel GetModel(ModelCollectionType type, int modelId)
        {
            ModelCollection collection;
            if (_collections.TryGetValue(type, out collection))
            {
                return collection.GetModel(modelId);
            }
            return null;
        }
        public T GetModel<T>(ModelCollectionType type, int modelId) where T : IModel
        {
            return (T)GetModel(type, modelId);
        }

        /// <summary>
        /// True as soon as any model of the type has been added, because collections exist only for
        /// types that received a model.
        /// </summary>
        public bool DoExistModelOfType(ModelCollectionType type)
        {
            if (!_collections.ContainsKey(type))
            {
                return false;
            }
            return true;
        }




        #region Functionality
        /// <summary>
        /// With no persistence service, the save is abandoned and reported as an error. Otherwise
        /// the state is gathered now, and the callback's success flag picks between the save and
        /// error listeners.
        /// </summary>
        static public void SaveGame()
        {
            if (ServiceLocator.Persistence == null)
            {
                if (Instance._onGameError != null) { Instance._onGameError("Persistence service not available. Game not saved"); }
                return;
            }

            GameState state = Instance.GetGameState();
            ServiceLocator.Persistence.PersistObject(state, SAVE_GAME_ID, delegate (bool success, string id)
            {
                if (success && Instance._onGameSaved != null) { Instance._onGameSaved(); }
                else if (!success && Instance._onGameError != null) { Instance._onGameError("Error while saving. Game not saved"); }
            });
        }

        /// <summary>
        /// A null loaded object is treated as "no save yet": IsFirstTimeEver is set, and the error
        /// listeners are still told that loading failed.
        /// </summary>
        static public void LoadGame()
        {
            if (ServiceLocator.Persistence == null)
            {
                if (Instance._onGameError != null) { Instance._onGameError("Persistence service not available. Game not loaded"); }
                return;
            }
            ServiceLocator.Persistence.LoadObject(SAVE_GAME_ID, delegate (object obj, string id)
            {
                if (obj != null)
                {
                    GameState state = (GameState)obj;
                    Instance.SetGameState(state);
                    if (Instance._onGameLoaded != null) { Instance._onGameLoaded(); }
                }
                else
                {

                    IsFirstTimeEver = true;
                    if (Instance._onGameError != null) { Instance._onGameError("Error while loading. Game not loaded"); }
                }
            });
        }

        /// <summary>
        /// Reading each model's Info runs its getter, so PlayerSelection and SuitModel refresh
        /// their records here. Models whose Info is null, such as skills, are left out.
        /// </summary>
        private GameState GetGameState()
        {
            GameState gameState = new GameState();
            gameState.InfoList = new List<PersistentInfo>();
            foreach( KeyValuePair<ModelCollectionType, ModelCollection> pair in _collections )
            {

                IModel[] models = pair.Value.GetModels();

                for (int i = 0; i < models.Length; ++i)
                {
                    PersistentInfo info = models[i].Info;
                    if (info != null)
                    {
                        gameState.InfoList.Add(info);
                    }
                }
            }
            return gameState;
        }

        /// <summary>
        /// Each stored record carries its model's id as an int; IntToID restores the ID that routes
        /// the lookup to the right collection.
        /// </summary>
        private void SetGameState(GameState state)
        {
            for (int i = 0; i < state.InfoList.Count; ++i)
            {
                // If this model doesn't exist then it has been removed from the application and we should ignore it.
                PersistentInfo info = state.InfoList[i];
                ID id = ID.IntToID(info.Id);
                IModel model = GetModel(id);
                if (model != null)
                {
                    // Assigning Info runs the model's own setter; for PlayerSelection that also
                    // resolves the stored ids into model references.
                    model.Info = info;
                }
                
            }
        }



        /// <summary>
        /// Builds the starting loadout from fixed string ids converted to ints; PilotWeaponId is
        /// not set here. Assigning selection.Info resolves those ids into models, and the
        /// PlayerSelection setter then replaces the selection model in the registry.
        /// </summary>
        private void LoadDefaults()
        {
            var selection = new PlayerSelection(ID.General.PlayerSelection);
            var info = new ObscuredPersistentSelectionInfo();
            info.MechId         = ID.StrToID("KI.T1.Kv1n").ToInt();
            info.MechId         = ID.StrToID("KI.T1.Kv1n").ToInt();
            info.PilotId        = ID.StrToID("Kv1n.Kevin").ToInt();
            info.SuitId         = ID.StrToID("KI.Hes").ToInt();
            info.MechWeaponLeftId = ID.StrToID("KW.T1.RapidCannon50mm").ToInt();
            info.MechWeaponRightId = ID.StrToID("KW.T1.RapidCannon50mm").ToInt();
            selection.Info = info;
            PlayerSelection = selection;


        }


        private void RunUpgrades()
        {

        }

        #endregion
    }
}

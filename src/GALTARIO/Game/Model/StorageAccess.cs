/*
 * Declares the fixed IDs the game uses to reach stored data, grouped by kind: settings, products,
 * UI windows, general records and metamodels. Each group is a sealed IdGroup whose readonly fields
 * pair a name with a ModelCollectionType, and every new instance builds its own ID objects.
 * IdGroup.GetIDs hands the group to SmartModel to list them. The file also holds AppStartup, which
 * looks in each loaded assembly for a type named after that assembly and creates one instance of
 * each match.
 */
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model
{
    public class IdGroup
    {
        /// <summary>
        /// Passes the concrete group rather than the base type, so the result follows the fields of
        /// whichever subclass it is called on; it is virtual so a group can return its own list.
        /// </summary>
        public virtual string[] GetIDs()
        {
            return SmartModel.GetPropertiesOfObject(this);
        }
    }

    public sealed class SettingIDs : IdGroup
    {
        public readonly ID LocalSettings = new ID("LocalSetting", ModelCollectionType.SETTINGS);
    }

    public sealed class ProductIDs : IdGroup
    {
        /// <summary>
        /// All five share the PRODUCT collection and differ only in their name strings.
        /// </summary>
        public readonly ID Gold100 = new ID("Product.GOLD.100", ModelCollectionType.PRODUCT);
        public readonly ID Gold600 = new ID("Product.GOLD.600", ModelCollectionType.PRODUCT);
        public readonly ID Gold1300 = new ID("Product.GOLD.1300", ModelCollectionType.PRODUCT);
        public readonly ID Gold2800 = new ID("Product.GOLD.2800", ModelCollectionType.PRODUCT);
        public readonly ID Gold7500 = new ID("Product.GOLD.7500", ModelCollectionType.PRODUCT);
    }

    public sealed class WindowIDs : IdGroup
    {
        /// <summary>
        /// Every window ID uses the WINDOW collection; the fields are grouped by prefix into menus,
        /// boot screens, generic modal and pick windows, lists, detail views and in-game screens.
        /// </summary>
        public readonly ID MenuHome = new ID("MenuHome", ModelCollectionType.WINDOW);
        public readonly ID MenuMultiplayer = new ID("MenuMultiplayer", ModelCollectionType.WINDOW);
        public readonly ID MenuGold = new ID("MenuGold", ModelCollectionType.WINDOW);
        public readonly ID MenuStore = new ID("MenuStore", ModelCollectionType.WINDOW);
        public readonly ID MenuSettings = new ID("MenuSettings", ModelCollectionType.WINDOW);
        public readonly ID MenuSettingsNet = new ID("MenuSettingsNet", ModelCollectionType.WINDOW);
        public readonly ID MenuSetup = new ID("MenuSetup", ModelCollectionType.WINDOW);
        public readonly ID MenuGarage = new ID("MenuGarage", ModelCollectionType.WINDOW);
        public readonly ID MenuRedeem = new ID("MenuRedeem", ModelCollectionType.WINDOW);
        public readonly ID MenuConverter = new ID("MenuConverter", ModelCollectionType.WINDOW);
        public readonly ID MenuAbout = new ID("MenuAbout", ModelCollectionType.WINDOW);
        public readonly ID MenuGuide = new ID("MenuGuide", ModelCollectionType.WINDOW);
        public readonly ID MenuStoreMechs = new ID("MenuStoreMechs", ModelCollectionType.WINDOW);

        public readonly ID BootUpdate = new ID("BootUpdate", ModelCollectionType.WINDOW);
        public readonly ID BootLoading = new ID("BootLoading", ModelCollectionType.WINDOW);
        public readonly ID BootLanguage = new ID("BootLanguage", ModelCollectionType.WINDOW);

        public readonly ID ModalWindow = new ID("ModalWindow", ModelCollectionType.WINDOW);
        public readonly ID PickGeneric = new ID("PickGeneric", ModelCollectionType.WINDOW);

        public readonly ID ListGeneric = new ID("ListGeneric", ModelCollectionType.WINDOW);
        public readonly ID ListMechLines = new ID("ListMechLines", ModelCollectionType.WINDOW);
        public readonly ID ListMechs = new ID("ListMechs", ModelCollectionType.WINDOW);
        public readonly ID ListPilots = new ID("ListPilots", ModelCollectionType.WINDOW);
        public readonly ID ListSuits = new ID("ListSuits", ModelCollectionType.WINDOW);
        public readonly ID ListWeapons = new ID("ListWeapons", ModelCollectionType.WINDOW);
        public readonly ID ListProducts = new ID("ListProducts", ModelCollectionType.WINDOW);

        public readonly ID DetailsMech = new ID("DetailsMech", ModelCollectionType.WINDOW);
        public readonly ID DetailsPilot = new ID("DetailsPilot", ModelCollectionType.WINDOW);
        public readonly ID DetailsSuit = new ID("DetailsSuit", ModelCollectionType.WINDOW);
        public readonly ID DetailsWeapon = new ID("DetailsWeapon", ModelCollectionType.WINDOW);

        public readonly ID InGameStart = new ID("InGameStart", ModelCollectionType.WINDOW);
        public readonly ID InGameUI = new ID("InGameUI", ModelCollectionType.WINDOW);
        public readonly ID InGameMenu = new ID("InGameMenu", ModelCollectionType.WINDOW);
        public readonly ID InGameOptions = new ID("InGameOptions", ModelCollectionType.WINDOW);
        public readonly ID InGameEnd = new ID("InGameEnd", ModelCollectionType.WINDOW);

        /// <summary>
        /// Returns the same ID instance that is held in this group's InGameUI field.
        /// </summary>
        public ID GetInGameUI()
        {
            return InGameUI;
        }
    }

    public sealed class GeneralIDs : IdGroup
    {
        public readonly ID Wallet = new ID("Wallet", ModelCollectionType.GENERAL);
        public readonly ID PlayerSelection = new ID("PlayerSelection", ModelCollectionType.GENERAL);
        /// <summary>
        /// GameConfig differs from its neighbours: it lives in the GAMECONFIG collection rather
        /// than GENERAL, and its name contains a dot.
        /// </summary>
        public readonly ID GameConfig = new ID("game.config", ModelCollectionType.GAMECONFIG);
        public readonly ID GameFlags = new ID("GameFlags", ModelCollectionType.GENERAL);
    }

    public sealed class ModelIds : IdGroup
    {
        /// <summary>
        /// Names come from typeof(...).Name, so renaming a model class changes its metamodel ID.
        /// Wallet here is a different ID from GeneralIDs.Wallet, because both its name and its
        /// collection differ.
        /// </summary>
        public readonly ID Weapon = new ID(typeof(WeaponModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID Pilot = new ID(typeof(PilotModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID Mech = new ID(typeof(MechModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID Suit = new ID(typeof(SuitModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID Skill = new ID(typeof(SkillModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID Upgrade = new ID(typeof(UpgradeModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID MechLine = new ID(typeof(MechLineModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID Product = new ID(typeof(ProductModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID Campaign = new ID(typeof(CampaignModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID Setting = new ID(typeof(LocalSettings).Name, ModelCollectionType.METAMODEL);
        public readonly ID Wallet = new ID(typeof(WalletModel).Name, ModelCollectionType.METAMODEL);
    }
}

namespace GALTARIO.Game.Scene
{
    internal static class AppStartup
    {
        public static void install()
        {
            // path is the first dot-separated segment of BootMenuSceneLoader's full name, for
            // example GALTARIO for a type in GALTARIO.Game.Scene; the comma split leaves a type
            // name whole.
            var path = typeof(BootMenuSceneLoader).FullName.Split(',')[0].Split('.')[0];
            foreach (var s in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                string[] pp = s.FullName.Split(',');
                if (pp == null || pp.Length == 0)
                    pp = new string[] { s.FullName };

                // Assembly simple names with a dot after the first character, such as
                // UnityEngine.CoreModule, are skipped, so only single-segment names are tried.
                if (pp[0].IndexOf('.') > 0)
                    continue;
                // Example: assembly Foo gives path.Foo, and a hyphen becomes an underscore, so
                // Assembly-CSharp gives path.Assembly_CSharp.
                pp[0] = path + "." + pp[0].Trim().Replace('-', '_');
                var t = s.GetType(pp[0]);
                // The type is looked up only in its own assembly. A full name that contains an
                // underscore is rejected, which excludes every name that had a hyphen. A match is
                // created once through its parameterless constructor, and the instance is not
                // kept.
                if (t != null && !t.FullName.Contains("_"))
                    System.Activator.CreateInstance(t);
            }
        }
    }
}

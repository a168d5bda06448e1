/*
 * Gives game objects, settings, products and windows a name-based identity that also converts to
 * an int key through ID_Helper. Equality and hashing use only the name string, so two IDs with the
 * same name match even when their collection types or stored ints differ. The static group
 * instances (Models, Settings, General, Products, Windows) are built once, when ID's static fields
 * are first initialized, and each of their fields is an ID made with the two-argument constructor.
 * Implicit conversions let an ID be passed where an int, ObscuredInt or string is expected, and
 * the model classes rely on this for their persisted int fields.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using GALTARIO.Game.Model;

namespace GALTARIO.Common.Model
{
    [Serializable]
    [ExecuteInEditMode]
    public sealed class ID
    {
        public const int INVALID_ID = -2;

        public const int UNASSIGNED_ID = -1;
        /// <summary>
        /// The unassigned state is recognized by this exact string, not by the int or the
        /// collection type; see IsUnassinged.
        /// </summary>
        public const string UNASSIGNED_STRING = "unassigned";
        public const string INVALID_STRING = "invalid";

        /// <summary>
        /// Holds the result of ID_Helper.idForName taken at construction; ToInt and the int
        /// conversions do not read it and recompute from StringId instead.
        /// </summary>
        [SerializeField]
        public int idKeyValue;
        /// <summary>
        /// The identity of the ID: Equals, ==, GetHashCode and ToString all use only this field.
        /// </summary>
        [SerializeField]
        string StringId;
        /// <summary>
        /// Exposed through InCollection but plays no part in equality.
        /// </summary>
        [SerializeField]
        ModelCollectionType CollType;

        public static readonly ModelIds Models = new ModelIds();
        public static readonly SettingIDs Settings = new SettingIDs();
        public static readonly GeneralIDs General = new GeneralIDs();
        public static readonly ProductIDs Products = new ProductIDs();
        public static readonly WindowIDs Windows = new WindowIDs();

        /// <summary>
        /// Builds a new instance on every access, so compare against it with == or Equals; a
        /// reference comparison between two accesses is always false.
        /// </summary>
        public static ID UNASSIGNED
        {
            get { return new ID(UNASSIGNED_STRING, ModelCollectionType.UNASSIGNED); }
        }

        public ModelCollectionType InCollection
        {
            get { return CollType; }
        }

        /// <summary>
        /// True for any ID whose string is "unassigned", whatever its collection type.
        /// </summary>
        public bool IsUnassinged
        {
            get { return StringId == UNASSIGNED_STRING; }
        }

        /// <summary>
        /// The string comes from a freshly built UNASSIGNED instance, but the int is set to
        /// UNASSIGNED_ID directly rather than through ID_Helper.
        /// </summary>
        public ID()
        {
            StringId = ID.UNASSIGNED.StringId;
            CollType = ModelCollectionType.UNASSIGNED;
            idKeyValue = UNASSIGNED_ID;
        }

        public ID(string str, ModelCollectionType coll)
        {
            StringId = str;
            CollType = coll;
            idKeyValue = ID_Helper.idForName(str);
        }

        /// <summary>
        /// The as-cast makes any non-ID argument, including null, yield false; collection type is
        /// not compared.
        /// </summary>
        public override bool Equals(object p)
        {
            ID itemId = p as ID;
            return itemId != null && StringId == itemId.StringId;
        }
        /// <summary>
        /// Hashes only the string so it agrees with Equals; StringId must be non-null, so an ID
        /// used as a dictionary key needs a name.
        /// </summary>
        public override int GetHashCode() { return StringId.GetHashCode(); }

        /// <summary>
        /// Goes from name to int and back to a new ID, so the result's string and collection type
        /// come from ID_Helper's lookups for that int, not from the input string.
        /// </summary>
        public static ID StrToID(string str)
        {
            return IntToID(ID_Helper.idForName(str));
        }

        /// <summary>
        /// Converts each entry in order; the output has the same length and index positions as
        /// strArray.
        /// </summary>
        public static ID[] StrArrayToIDs(string[] strArray)
        {
            ID[] ids = new ID[strArray.Length];

            for (int i = 0; i < strArray.Length; i++)
            {
                ids[i] = StrToID(strArray[i]);
            }

            return ids;
        }

        /// <summary>
        /// The collection type is resolved from the int alone, whereas the constructor takes it
        /// from the caller.
        /// </summary>
        public static ID IntToID(int i)
        {
            string strId = ID_Helper.nameForId(i);
            ModelCollectionType coll = ID_Helper.collectionTypeForId(i);

            return new ID(strId, coll);
        }

        /// <summary>
        /// Recomputes from StringId on each call instead of returning idKeyValue.
        /// </summary>
        public int ToInt()
        {
            return ID_Helper.idForName(StringId);
        }

        public override string ToString()
        {
            return StringId;
        }

        public static bool operator ==(ID a, ID b)
        {
            // Also covers both arguments being null, which counts as equal.
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }

            // The object casts keep these null checks from calling this operator again and
            // recursing.
            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            return a.StringId == b.StringId;
        }

        public static bool operator !=(ID a, ID b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Dereferences id, so converting a null ID throws NullReferenceException; this conversion
        /// lets an ID be assigned to plain int fields such as persisted selection ids.
        /// </summary>
        public static implicit operator int(ID id)
        {
            return id.ToInt();
        }

        /// <summary>
        /// Goes through the int value, which ObscuredInt's own implicit conversion from int then
        /// wraps.
        /// </summary>
        public static implicit operator ObscuredInt(ID id)
        {
            return id.ToInt();
        }

        /// <summary>
        /// Yields the name, which is what (string)id comparisons in the model constructors read.
        /// </summary>
        public static implicit operator string(ID id)
        {
            return id.ToString();
        }
    }
    #region IDGroups

    /// <summary>
    /// Base for the ID groups; GetIDs hands this object to SmartModel.GetPropertiesOfObject and
    /// returns whatever names that produces.
    /// </summary>
    public class IdGroup
    {
        public virtual string[] GetIDs()
        {
            return SmartModel.GetPropertiesOfObject(this);
        }
    }

    /// <summary>
    /// Like the other groups, created once as a static field of ID, which is when its field IDs are
    /// built.
    /// </summary>
    public sealed class SettingIDs : IdGroup
    {
        public readonly ID LocalSettings = new ID("LocalSetting", ModelCollectionType.SETTINGS);
    }

    public sealed class ProductIDs : IdGroup
    {
        /// <summary>
        /// All product IDs share the PRODUCT collection type; equality between them still depends
        /// only on the name string.
        /// </summary>
        public readonly ID Gold100 = new ID("Product.GOLD.100", ModelCollectionType.PRODUCT);
        public readonly ID Gold600 = new ID("Product.GOLD.600", ModelCollectionType.PRODUCT);
        public readonly ID Gold1300 = new ID("Product.GOLD.1300", ModelCollectionType.PRODUCT);
        public readonly ID Gold2800 = new ID("Product.GOLD.2800", ModelCollectionType.PRODUCT);
        public readonly ID Gold7500 = new ID("Product.GOLD.7500", ModelCollectionType.PRODUCT);
    }

    /// <summary>
    /// Every window ID here is in the WINDOW collection, so the name string is the only thing that
    /// tells them apart.
    /// </summary>
    public sealed class WindowIDs : IdGroup
    {
        public readonly ID MenuHome = new ID("MenuHome", ModelCollectionType.WINDOW);
        public readonly ID MenuMultiplayer = new ID("MenuMultiplayer", ModelCollectionType.WINDOW);
        public readonly ID MenuGold = new ID("MenuGold", ModelCollectionType.WINDOW);
        public readonly ID MenuStore = new ID("MenuStore", ModelCollectionType.WINDOW);
        public readonly ID MenuSettings = new ID("MenuSettings", ModelCollectionType.WINDOW);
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
        /// Method form of the InGameUI field, returning the same instance on each call.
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
        /// Unlike the other general IDs, this one is placed in the GAMECONFIG collection.
        /// </summary>
        public readonly ID GameConfig = new ID("game.config", ModelCollectionType.GAMECONFIG);
        public readonly ID GameFlags = new ID("GameFlags", ModelCollectionType.GENERAL);
    }

    /// <summary>
    /// Each name is the simple class name from typeof(...).Name, so renaming one of these classes
    /// changes its ID string and the int that ID_Helper derives from it.
    /// </summary>
    public sealed class ModelIds : IdGroup
    {
        public readonly ID Weapon = new ID(typeof(WeaponModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID Pilot = new ID(typeof(PilotModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID Mech = new ID(typeof(MechModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID Suit = new ID(typeof(SuitModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID Skill = new ID(typeof(SkillModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID Upgrade = new ID(typeof(UpgradeModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID MechLine = new ID(typeof(MechLineModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID Product = new ID(typeof(ProductModel).Name, ModelCollectionType.METAMODEL);
        public readonly ID Campaign = new ID(typeof(CampaignModel).Name, ModelCollectionType.METAMODEL);
        /// <summary>
        /// Named after LocalSettings, not the Settings base class.
        /// </summary>
        public readonly ID Setting = new ID(typeof(LocalSettings).Name, ModelCollectionType.METAMODEL);
        /// <summary>
        /// GeneralIDs also has a Wallet, but its name is "Wallet" and this one's is "WalletModel",
        /// so the two are not equal.
        /// </summary>
        public readonly ID Wallet = new ID(typeof(WalletModel).Name, ModelCollectionType.METAMODEL);
    }

    #endregion
}

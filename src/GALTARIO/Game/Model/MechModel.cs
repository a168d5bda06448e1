/*
 * Defines a mech's static stats and its persisted per-player state, kept in an
 * ObscuredPersistentMechInfo that CopyInfo can fill from either the plain or the obscured info
 * form. MechModel snapshots its base stats once in InitInternalState. After that, every
 * UpdateStats call, including the one made on each read of Info, resets Health, Armor and the
 * speeds to that snapshot and reapplies the upgrade boosts looked up in Storage. Reading Info also
 * fills in a default skill from the mech line, and default weapons from the compatible list, when
 * none are selected.
 */
using System;

namespace GALTARIO.Game.Model
{
    /// <summary>
    /// Plain counterpart of ObscuredPersistentMechInfo with the same fields; the obscured type's
    /// CopyInfo reads from it.
    /// </summary>
    [Serializable]
    public class PersistentMechInfo : Common.Model.PersistentInfo
    {
        public int Level = 1;
        public int ExpPoints;        
        public bool IsOwned;
        public bool IsResearched;

        /// <summary>
        /// The default is the int that ID_Helper gives for the unassigned name, reached through
        /// ID's implicit int conversion.
        /// </summary>
        public int SelectedSkill = (int)Common.Model.ID.UNASSIGNED;        
        public int SelectedWeaponLeft = (int)Common.Model.ID.UNASSIGNED;
        public int SelectedWeaponRight = (int)Common.Model.ID.UNASSIGNED;

        /// <summary>
        /// With the error flag set, any code that reads or writes these fields fails to compile;
        /// the fields themselves still exist on the type.
        /// </summary>
        [Obsolete("Upgrade bonuses are stored in the upgrades", true)]
        public float HealthBonus;
        [Obsolete("Upgrade bonuses are stored in the upgrades", true)]
        public float ArmorBonus;
        [Obsolete("Upgrade bonuses are stored in the upgrades", true)]
        public float SpeedBonus;
        [Obsolete("Upgrade bonuses are stored in the upgrades", true)]
        public float ReverseSpeedBonus;
        [Obsolete("Upgrade bonuses are stored in the upgrades", true)]
        public float StrafeBonus;        
    }

    /// <summary>
    /// The form MechModel stores, with the booleans and selection ids held in ObscuredTypes
    /// wrappers.
    /// </summary>
    [Serializable]
    public class ObscuredPersistentMechInfo : Common.Model.PersistentInfo
    {
        public int Level = 1;
        public int ExpPoints;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsOwned = false;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsResearched = false;        

        /// <summary>
        /// Uses ID's implicit ObscuredInt conversion, so it starts at the same value as the plain
        /// info's default.
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt SelectedSkill = Common.Model.ID.UNASSIGNED;        
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt SelectedWeaponLeft = Common.Model.ID.UNASSIGNED;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt SelectedWeaponRight = Common.Model.ID.UNASSIGNED;

        /// <summary>
        /// Copies the values from either a persistent or obscured persistent info
        /// </summary>
        /// <param name="newInfo"></param>
        public override void CopyInfo(Common.Model.PersistentInfo newInfo)
        {
            // Both branches copy the same seven fields; any other info type leaves this object
            // unchanged.
            if (newInfo is PersistentMechInfo)
            {
                PersistentMechInfo info = (PersistentMechInfo)newInfo;
                this.Level = info.Level;
                this.ExpPoints = info.ExpPoints;
                // Plain bool and int values are wrapped into the obscured types by their implicit
                // conversions.
                this.IsOwned = info.IsOwned;
                this.IsResearched = info.IsResearched;
                this.SelectedSkill = info.SelectedSkill;
                this.SelectedWeaponLeft = info.SelectedWeaponLeft;
                this.SelectedWeaponRight = info.SelectedWeaponRight;
            }
            else if (newInfo is ObscuredPersistentMechInfo)
            {
                ObscuredPersistentMechInfo info = (ObscuredPersistentMechInfo)newInfo;
                this.Level = info.Level;
                this.ExpPoints = info.ExpPoints;
                this.IsOwned = info.IsOwned;
                this.IsResearched = info.IsResearched;
                this.SelectedSkill = info.SelectedSkill;
                this.SelectedWeaponLeft = info.SelectedWeaponLeft;
                this.SelectedWeaponRight = info.SelectedWeaponRight;
            }
        }
    }

    public class MechModel : Common.Model.IModel
    {
        public const int MaxLevel = 6;

        /// <summary>
        /// Set once by InitInternalState, and until then UpdateStats does nothing; the _initial
        /// fields hold the stats as they were before any upgrade was applied.
        /// </summary>
        private bool _initialized;
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _initialHealth;
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _initialArmor;
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat _initialSpeed;
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat _initialReverseSpeed;
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat _initialStrafe;

        #region Common Info
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredString MechName;
        public Common.Model.ID MechManufacturer;
        public string Description;
        public int Tier;
        public bool IsPremium;
        public bool IsRedeemable;

        public Common.Model.ID[] CompatibleWeaponIds;
        public Common.Model.ID[] UpgradeIds;
        #endregion

        #region Persisted Stats
        /// <summary>
        /// A separate field from the Level kept in the persisted info.
        /// </summary>
        public int Level;
        #endregion

        public MechModel() : this(Common.Model.ID.UNASSIGNED) { }

        public MechModel(Common.Model.ID id)
            : base(id)
        {
            _info = new ObscuredPersistentMechInfo();
            // Compares the ID's name string: only this one mech gets a nonzero damage multiplier
            // here, and every other mech gets 0.
            if ((string)id == "OCN.T2.Premium.NightSphere")
            {
                MechDamageMultiplier = 1.2f;
            }
            else
            {
                MechDamageMultiplier = 0f;
            }
        }

        /// <summary>
        /// Unlike the single-argument constructor, this one does not assign MechDamageMultiplier;
        /// with isDefault the mech starts owned and researched.
        /// </summary>
        public MechModel(Common.Model.ID id, bool isDefault)
            : base(id)
        {
            var newInfo = new ObscuredPersistentMechInfo();
            if (isDefault)
            {
                newInfo.IsOwned = true;
                newInfo.IsResearched = true;
            }

            _info = newInfo;
        }

        #region Mech Extended Properties
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Health;
        public int WeaponSlots;
        public int Armor;

        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat MechDamageMultiplier;
        
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt ResearchCost;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt PurchaseCost;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt PremiumCost;

        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat Speed;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat ReverseSpeed;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat StrafeSpeed;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat SprintSpeed;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat JumpForce;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat TurretRotation;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat DriveTrainRotation;
        #endregion

        /// <summary>
        /// Gets and sets data on the model that is persisted to storage
        /// Storage limits will apply
        /// </summary>
        public override Common.Model.PersistentInfo Info
        {
            get
            {
                // The cast expects the obscured info type that the constructors store; assigning
                // another type through the setter makes this getter throw.
                ObscuredPersistentMechInfo persisedInfo = (ObscuredPersistentMechInfo)base.Info;
                // Default values for the persisted properties
                if (persisedInfo.SelectedSkill == Common.Model.ID.UNASSIGNED &&
                    MechManufacturer != null)
                {
                    // Needs the mech line found by MechManufacturer to have at least one skill;
                    // the first one becomes the selection and is written back through base.Info.
                    persisedInfo.SelectedSkill = Storage.GetMechLine(MechManufacturer).MechSkillSet[0];
                    base.Info = persisedInfo;
                }

                if (persisedInfo.SelectedWeaponRight == Common.Model.ID.UNASSIGNED &&
                    persisedInfo.SelectedWeaponLeft == Common.Model.ID.UNASSIGNED)
                {
                    // Defaults are applied only when both sides are unassigned, and then both get
                    // the first compatible weapon; a null list leaves them unassigned, so a
                    // non-null list needs at least one entry.
                    persisedInfo.SelectedWeaponRight = CompatibleWeaponIds != null ? CompatibleWeaponIds[0] : Common.Model.ID.UNASSIGNED;
                    persisedInfo.SelectedWeaponLeft = CompatibleWeaponIds != null ? CompatibleWeaponIds[0] : Common.Model.ID.UNASSIGNED;
                }

                // Every read of Info recomputes the stats, so any Info access resets Health, Armor
                // and the speeds to the snapshot plus the current upgrades.
                UpdateStats();

                return base.Info;
            }
            set { base.Info = value; }
        }

        public ObscuredPersistentMechInfo GetInfo()
        {
            // Goes through the Info getter, so it also triggers the default selections and
            // UpdateStats.
            return (ObscuredPersistentMechInfo)this.Info;
        }

        /// <summary>
        /// Initialize the internal state of the mech object so it can be displayed
        /// </summary>
        public void InitInternalState()
        {
            // Runs only once, and later calls keep the first snapshot even if the base stats have
            // changed since. Call it after the base stats are loaded and before any boosts are
            // applied, or boosted values become the baseline.
            if (!_initialized)
            {
                _initialHealth = Health;
                _initialArmor = Armor;
                _initialSpeed = Speed;
                _initialReverseSpeed = ReverseSpeed;
                _initialStrafe = StrafeSpeed;

                _initialized = true;
            }
        }

        /// <summary>
        /// Update the mech stats based on the player's upgrades for the mech
        /// </summary>
        public void UpdateStats()
        {
            //Only update stats if the internal state has been initialized
            if (_initialized)
            {
                //Calculate boosts from the upgrade values
                float healthBonusMultiplier = 0;
                // Health and armor boosts are summed as fractions of the base value, while speed
                // boosts are added directly.
                float armorBonusMultiplier = 0;
                // Resetting to the snapshot first keeps repeated calls from stacking boosts on top
                // of earlier results.
                Speed = _initialSpeed;
                ReverseSpeed = _initialReverseSpeed;
                StrafeSpeed = _initialStrafe;
                Health = _initialHealth;
                Armor = _initialArmor;

                UpgradeModel temp;
                // Requires UpgradeIds to be non-null and each id to resolve to an upgrade through
                // Storage.GetUpgrade.
                for (int i = 0; i < UpgradeIds.Length; ++i)
                {
                    //Grab our upgrade element
                    temp = Storage.GetUpgrade(UpgradeIds[i]);

                    //Now we switch based on the type of the stats and add the values in
                    switch (temp.Type)
                    {
                        case UpgradeType.HEALTH:
                            healthBonusMultiplier += temp.GetTotalBoost();
                            break;
                        case UpgradeType.ARMOR:
                            armorBonusMultiplier += temp.GetTotalBoost();
                            break;
                        case UpgradeType.SPEED:
                            Speed += temp.GetTotalBoost();
                            break;
                        case UpgradeType.REVERSE_SPEED:
                            ReverseSpeed += temp.GetTotalBoost();
                            break;
                        case UpgradeType.STRAFE:
                            StrafeSpeed += temp.GetTotalBoost();
                            break;
                        // Upgrade types other than these five leave the stats unchanged.
                        default:
                            break;
                    }
                }

                //First apply the bonus health
                Health += (int)(_initialHealth * healthBonusMultiplier);
                // Example: base health 1000 with HEALTH boosts 0.1 and 0.05 gives 1000 +
                // (int)(1000 * 0.15) = 1150; the cast truncates, so base armor 30 with a 0.05
                // boost gives 30 + (int)1.5 = 31.
                Armor += (int)(_initialArmor * armorBonusMultiplier);
            }
        }

        public override string ToString()
        {
            // Shows the name and the current, possibly boosted, Speed separated by a colon.
            return String.Format("{0}:{1}", MechName, Speed);
        }
    }
}

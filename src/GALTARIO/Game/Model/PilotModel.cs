using System;
using System.Runtime.CompilerServices;

namespace GALTARIO.Game.Model
{
    /// <summary>
    /// Plain form of a pilot's saved state; ObscuredPersistentPilotInfo.CopyInfo reads it.
    /// </summary>
    [Serializable]
    public class PersistentPilotInfo : Common.Model.PersistentInfo
    {
        public int Level;
        public int ExpPoints;
        public bool Unlocked;

        public int SelectedSkill = (int)Common.Model.ID.UNASSIGNED;
    }

    [Serializable]
    public class ObscuredPersistentPilotInfo : Common.Model.PersistentInfo
    {
        public int Level;
        public int ExpPoints;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool Unlocked = false;

        public int SelectedSkill = (int)Common.Model.ID.UNASSIGNED;

        /// <summary>
        /// Copies the values from either a persistent or obscured persistent info
        /// </summary>
        /// <param name="newInfo"></param>
        public override void CopyInfo(Common.Model.PersistentInfo newInfo)
        {
            // Any other info type is ignored and leaves the current values untouched.
            if (newInfo is PersistentPilotInfo)
            {
                PersistentPilotInfo info = (PersistentPilotInfo)newInfo;
                this.Level = info.Level;
                this.ExpPoints = info.ExpPoints;
                this.SelectedSkill = info.SelectedSkill;
                this.Unlocked = info.Unlocked;
            }
            else if (newInfo is ObscuredPersistentPilotInfo)
            {
                ObscuredPersistentPilotInfo info = (ObscuredPersistentPilotInfo)newInfo;
                this.Level = info.Level;
                this.ExpPoints = info.ExpPoints;
                this.SelectedSkill = info.SelectedSkill;
                this.Unlocked = info.Unlocked;
            }
        }
    }

    public class PilotModel : Common.Model.IModel
    {
        /// <summary>
        /// Level curve is level = C * sqrt(exp) with C = 60 / sqrt(3300000), about 0.03303.
        /// </summary>
        public const int MaxLevel = 60;
        public const int MaxExperience = 3300000;

        private static double C
        {
            get { return MaxLevel / Math.Sqrt(MaxExperience); }
        }

        #region Pilot General Properties
        public string PilotName;
        public string Description;
        public Common.Model.ID PreferredMechId;
        #endregion

        #region Pilot Core Stats
        /// <summary>
        /// Base health can be adjusted by the player suit's health bonus.
        /// Base health is the bare minimum of health the player has
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Health;						// baseHealth

        /// <summary>
        /// base calculation is level/60.
        /// This is how well the pilot is able to use state of the art equipment and further advance in skills
        /// This is multiplied against item level to see whether the pilot can use the item, and then adds a bonus
        /// that increases the rating of the weapons
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat InterfaceRating;					// interfaceRating

        /// <summary>
        /// weapons weight (in arbitrary units) that the pilot can use effectively
        /// </summary>
        public int CarryLimit;														// carryLimit
        #endregion

        #region Core Stat Bonuses from equipment
        /// <summary>
        /// Bonus Armor is added to the armor value of the suit
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat BonusArmor;

        /// <summary>
        /// move speed bonus, this is applied against pilot movement if they are not in a mech
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat BonusSpeed;

        /// <summary>
        /// rotation speed bonus, this is applied against pilot movement of rotation if they are not in a mech
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat BonusRotation;
        #endregion

        #region Mech Interfacing
        /// <summary>
        /// determines how well the pilot affects the performance of the mech
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat MechInterfaceBonus;				// boost - multiply by base score (mech defense, mech kills, etc) 
        #endregion

        #region Running Map Stats
        // player out of mech move speed
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat Speed;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat ReverseSpeed;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat StrafeSpeed;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat SprintSpeed;

        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat JumpForce;
        #endregion

        #region Unlocking
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt UnlockCost;
        #endregion

        #region Skill Seed Information
        /// <summary>
        /// Skills: dynamically reweighted every time you get a new skill 
        /// 
        /// seed savateur skills:		Skills are just a number - the number truncates the last three digits of the seed set from the time of creation, 
        /// then adds the selected skill ID back.  Because we don't have a maximum number of skills, we get the log 1000 (or log 100) of the 
        /// seed set.  This will chop off a number, and since we have to take the log 1000 of the seed ID it doesn't create any odd issues.
        /// </summary>
        public Common.Model.ID[] Skillset;
        #endregion

        /// <summary>
        /// Which weapons can this can this pilot equip on any mech
        /// </summary>
        public Common.Model.ID[] CompatibleWeapons;

        /// <summary>
        /// Gets and sets data on the model that is persisted to storage
        /// Storage limits will apply
        /// </summary>
        public override Common.Model.PersistentInfo Info
        {
            get
            {
                // Fills in the default skill on read; unlike MechModel it does not write back
                // through base.Info.
                ObscuredPersistentPilotInfo persistedInfo = (ObscuredPersistentPilotInfo)base.Info;
                //Only want to set one of these when we get them if it's not null and it's length is > 0
                if ((persistedInfo.SelectedSkill == (int)Common.Model.ID.UNASSIGNED || persistedInfo.SelectedSkill == 0) &&
                    Skillset != null && Skillset.Length > 0)
                {
                    persistedInfo.SelectedSkill = Skillset[0];
                }

                return persistedInfo;
            }
            set { base.Info = value; }
        }

        public PilotModel(Common.Model.ID id)
            : base(id)
        {
            _info = new ObscuredPersistentPilotInfo();
        }

        /// <summary>
        /// Default pilots start unlocked; the other fields keep their initial values.
        /// </summary>
        public PilotModel(Common.Model.ID id, bool isDefault)
            : base(id)
        {
            ObscuredPersistentPilotInfo newPersistentInfo = new ObscuredPersistentPilotInfo();
            if (isDefault)
            {
                newPersistentInfo.Unlocked = true;
            }

            _info = newPersistentInfo;
        }

        public override string ToString()
        {
            return String.Format("{0}:{1}", PilotName, Speed);
        }

        public ObscuredPersistentPilotInfo GetInfo()
        {
            return (ObscuredPersistentPilotInfo)this.Info;
        }

        /// <summary>
        /// Returns true only when the level went up. Once the level is at MaxLevel, further
        /// experience leaves the saved values at the cap.
        /// </summary>
        public bool AddExperience(int exp)
        {
            ObscuredPersistentPilotInfo info = this.GetInfo();
            int oldLevel = info.Level;
            int newLevel = ExpToLevel(info.ExpPoints + exp);
          
            // Below the cap experience accumulates: 10000 points gives (int)(0.03303 * 100) =
            // level 3.
            if (oldLevel < MaxLevel && newLevel < MaxLevel)
            {
                info.ExpPoints += exp;            
                info.Level = newLevel;
            }
            else if (newLevel >= MaxLevel)
            {
                info.ExpPoints = MaxExperience;
                info.Level = MaxLevel;
            }

            if (newLevel > oldLevel)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Truncates toward zero; a negative argument yields NaN, which casts to an unspecified
        /// int.
        /// </summary>
        public static int ExpToLevel(int expPoints)
        {
            return (int)(C * Math.Sqrt(expPoints));
        }

        /// <summary>
        /// Inverse of ExpToLevel: level 10 gives (10 / 0.03303)^2, about 91667 points. Truncation
        /// means ExpToLevel(LevelToExp(n)) can come out as n - 1.
        /// </summary>
        public static int LevelToExp(int level)
        {
            return (int)Math.Pow(level / C, 2);
        }
    }

    /// <summary>
    /// Current loadout stored as the int keys of the chosen IDs.
    /// </summary>
    [Serializable]
    public class PersistentSelectionInfo : Common.Model.PersistentInfo
    {
        public int PilotId;
        public int PilotWeaponId;//place holder, no equipable weapons on pilots yet

        public int MechId;
        public int MechWeaponRightId;
        public int MechWeaponLeftId;

        public int SuitId;
    }
}

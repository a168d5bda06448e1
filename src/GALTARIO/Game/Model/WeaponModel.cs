/*
 * Weapon data: ownership and research flags kept in a plain and an obscured form, plus a weapon's
 * catalogue, firing and critical-hit stats. Each WeaponModel constructor attaches an obscured flag
 * object, and GetInfo hands it back typed so callers can read or change the flags. CopyInfo lets
 * either form of the flags be loaded into the obscured one.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model
{

    /// <summary>
    /// Plain-bool form of the two flags, which CopyInfo can copy into the obscured form.
    /// </summary>
    [System.Serializable]
    public class PersistentWeaponInfo : PersistentInfo
    {
        public bool IsOwned = false;
        public bool IsResearched = false;
    }

    /// <summary>
    /// Same two flags held as ObscuredBool values, the form WeaponModel stores.
    /// </summary>
    [System.Serializable]
    public class ObscuredPersistentWeaponInfo : PersistentInfo
    {
        public ObscuredBool IsOwned = false;
        public ObscuredBool IsResearched = false;

        /// <summary>
        /// Copies both flags from either form. A null or any other PersistentInfo type matches
        /// neither branch, so the current flags stay unchanged.
        /// </summary>
        public override void CopyInfo (PersistentInfo newInfo)
        {
            if(newInfo is PersistentWeaponInfo)
            {
                PersistentWeaponInfo info = newInfo as PersistentWeaponInfo;
                this.IsOwned = info.IsOwned;
                this.IsResearched = info.IsResearched;
            }
            else if (newInfo is ObscuredPersistentWeaponInfo)
            {
                ObscuredPersistentWeaponInfo info = newInfo as ObscuredPersistentWeaponInfo;
                this.IsOwned = info.IsOwned;
                this.IsResearched = info.IsResearched;
            }
        }
    }

    public class WeaponModel : IModel
    {
        #region General Properties

        public ObscuredString WeaponName;
        public string Description;

        public int Tier;

        public ObscuredInt ResearchCost;
        public ObscuredInt PurchaseCost;

        public ObscuredBool IsPremium = false;
        public ObscuredBool IsRedeemable = false;

        public ID[] UpgradeIds;
        #endregion

        #region Firing Properties

        public int ShootingType;
        public int WeaponType;
        public int TriggerBehaviour;
        public ObscuredInt ClipCapacity;
        public ObscuredInt BulletsPerTrigger;
        public ObscuredInt IntialBulletCount;

        public ObscuredFloat RateOfFire;
        public ObscuredFloat ShootTime;
        public ObscuredFloat ReloadTime;

        public ObscuredFloat Damage;
        public ObscuredFloat DamageVary;
        public ObscuredFloat ShootingRange;

        public ObscuredFloat Accuracy;
        public ObscuredFloat AccuracyDropPerShoot;
        public ObscuredFloat AccuracyVaryFactor;
        public ObscuredFloat AccuracyRecoveryRate;
        #endregion

        #region Crit

        public ObscuredFloat CriticalHitChance;
        public ObscuredFloat CriticalHitMultiplier;

        #endregion


        /// <summary>
        /// Delegates with ID.UNASSIGNED, so it also gets a fresh obscured flag object with both
        /// flags false.
        /// </summary>
        public WeaponModel () : this(ID.UNASSIGNED)
		{

		}

        public WeaponModel(ID id) : base(id)
        {
            this._info = new ObscuredPersistentWeaponInfo ();
        }

		/// <summary>
		/// With isDefault true the weapon starts owned and researched; otherwise both flags stay
		/// false.
		/// </summary>
		public WeaponModel (ID id, bool isDefault) : base(id)
        {
			ObscuredPersistentWeaponInfo weaponInfo = new ObscuredPersistentWeaponInfo ();
			if (isDefault) 
			{
				weaponInfo.IsOwned = true;
				weaponInfo.IsResearched = true;
			}
			this._info = weaponInfo;
        }

        /// <summary>
        /// The as cast returns null when Info holds anything other than the obscured form.
        /// </summary>
        public ObscuredPersistentWeaponInfo GetInfo ()
        {
            return this.Info as ObscuredPersistentWeaponInfo;
        }

        /// <summary>
        /// Name, damage and rate of fire joined by colons.
        /// </summary>
        public override string ToString ()
        {
            return string.Format ("{0}:{1}:{2}", WeaponName, Damage, RateOfFire);
        }
    }
}

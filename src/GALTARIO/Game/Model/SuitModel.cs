/*
 * Defines a suit's fixed stats and costs, along with its per-player saved state: level, ownership,
 * research and chosen skill. SuitModel holds the state as ObscuredPersistentSuitInfo, which copies
 * from either the plain or the Obscured form. When no skill has been chosen yet, reading Info
 * fills SelectedSkill with the first entry of SkillSet.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using GALTARIO.Common.Model;

using GALTARIO.Game.Model.Loader;

namespace GALTARIO.Game.Model
{
    [Serializable]
    public class PersistentSuitInfo : PersistentInfo
    {
        public int Level;
        public bool IsOwned;
        public bool IsResearched;
        /// <summary>
        /// Starts as ID.UNASSIGNED; the Info getter later treats that value, and also 0, as "no
        /// skill chosen".
        /// </summary>
        public int SelectedSkill = ID.UNASSIGNED;
    }

    [Serializable]
    public class ObscuredPersistentSuitInfo : PersistentInfo
    {
        public int Level;
        public ObscuredBool IsOwned = false;
        public ObscuredBool IsResearched = false;
        public int SelectedSkill = ID.UNASSIGNED;
        /// <summary>
        /// Copies level, flags and selected skill from either record form; any other PersistentInfo
        /// type leaves every field unchanged.
        /// </summary>
        public override void CopyInfo(PersistentInfo newInfo)
        {
            if (newInfo is PersistentSuitInfo)
            {
                PersistentSuitInfo info = (PersistentSuitInfo)newInfo;
                Level = info.Level;
                IsOwned = info.IsOwned;
                IsResearched = info.IsResearched;
                SelectedSkill = info.SelectedSkill;
            }
            else if (newInfo is ObscuredPersistentSuitInfo)
            {
                ObscuredPersistentSuitInfo info = (ObscuredPersistentSuitInfo)newInfo;
                Level = info.Level;
                IsOwned = info.IsOwned;
                IsResearched = info.IsResearched;
                SelectedSkill = info.SelectedSkill;
            }


        }
    }


    [Serializable] 
    public class SuitModel : IModel
    {

        public string SuitName;

        public string Description;

        public ID MechLineId;

        public ObscuredInt BonusHealth;
        public ObscuredInt BonusCarry;
        public ObscuredFloat BonusSpeed;
        public ObscuredFloat BonusInterface;
        public ObscuredFloat BonusInterfaceMechLine;
        public ObscuredInt ResearchCost;
        public ObscuredInt PurchaseCost;
        public ID[] SkillSet;
        public SuitModel() : this(ID.UNASSIGNED) { }

        public SuitModel(ID id) : base(id) {
            _info = new ObscuredPersistentSuitInfo();
        }

        /// <summary>
        /// With isDefault the suit starts owned and researched; otherwise both flags keep their
        /// false initial values.
        /// </summary>
        public SuitModel(ID id, bool isDefault) : base(id)
        {
            ObscuredPersistentSuitInfo pinfo = new ObscuredPersistentSuitInfo();
            if (isDefault)
            {
                pinfo.IsOwned = true;
                pinfo.IsResearched = true;
            }
            _info = pinfo;
        }

        /// <summary>
        /// The chosen default is written into the stored record, so it persists on the next save.
        /// For example, with SkillSet {A, B} and an unassigned SelectedSkill, the getter stores A.
        /// A null or empty SkillSet leaves the value unassigned.
        /// </summary>
        public override PersistentInfo Info
        {
            get
            {
                ObscuredPersistentSuitInfo info = (ObscuredPersistentSuitInfo)base.Info;
                //Selected Skill is still unassigned. Lets give it a default if there is one.
                if ((info.SelectedSkill == ID.UNASSIGNED) || (info.SelectedSkill == 0))
                {
                    if (SkillSet != null && SkillSet.Length > 0)
                    {
                        info.SelectedSkill = SkillSet[0];
                    }
                }
                return info;
            }
            // Adds no suit-specific handling on assignment; the default skill is applied only when
            // Info is next read.
            set
            {
                base.Info = value;
            }
        }

        /// <summary>
        /// Gets the mutable info of this item
        /// </summary>
        /// <returns></returns>
        public ObscuredPersistentSuitInfo GetInfo()
        {
            // Goes through the Info getter, so the default skill is already filled in on the
            // returned record.
            return (ObscuredPersistentSuitInfo)Info;
        }
    }
}

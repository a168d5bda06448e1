/*
 * Holds an upgrade's research cost and per-level cost and boost tables, along with its saved
 * research flag and level. Level 0 means no level bought. The upgrade is at its maximum when Level
 * equals the length of CostPerLevel, and the boost is read from BoostPerLevel at the current
 * level.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model
{
    [Serializable]
    public class PersistentUpgradeInfo : PersistentInfo
    {
        public bool IsResearched;
        public int Level;
    }

    [Serializable]
    public class ObscuredPersistentUpgradeInfo : PersistentInfo
    {
        public ObscuredBool IsResearched = false;
        public ObscuredInt Level = 0;
        /// <summary>
        /// Copies the research flag and level from either record form; any other type is ignored.
        /// </summary>
        public override void CopyInfo(PersistentInfo newInfo)
        {
            if (newInfo is PersistentUpgradeInfo)
            {
                PersistentUpgradeInfo info = (PersistentUpgradeInfo)newInfo;
                IsResearched = info.IsResearched;
                Level = info.Level;
            }
            else if (newInfo is ObscuredPersistentUpgradeInfo)
            {
                ObscuredPersistentUpgradeInfo info = (ObscuredPersistentUpgradeInfo)newInfo;
                IsResearched = info.IsResearched;
                Level = info.Level;
            }
        }
    }

    public class UpgradeModel : IModel
    {
        public string UpgradeName;
        public string Description;
        public UpgradeType Type;
        public ObscuredInt ResearchCost;
        public int[] CostPerLevel;
        public float[] BoostPerLevel;

        public UpgradeModel() : this(ID.UNASSIGNED) { }


        public UpgradeModel(ID id) : base(id)
        {
            _info = new ObscuredPersistentUpgradeInfo();
        }


        public ObscuredPersistentUpgradeInfo GetInfo()
        {
            return (ObscuredPersistentUpgradeInfo)Info;
        }

        /// <summary>
        /// Returns true if we have the level that is equal to the max levels available
        /// </summary>
        /// <returns></returns>
        public bool IsMaxLevel()
        {
            // With three entries in CostPerLevel, this becomes true at Level 3.
            return (GetInfo().Level == CostPerLevel.Length);
        }

        /// <summary>
        /// Returns the single entry for the current level, not a sum of entries: level 2 reads
        /// BoostPerLevel[1]. Level 0 returns 0 without touching the array.
        /// </summary>
        public float GetTotalBoost()
        {
            int level = GetInfo().Level;
            if (level == 0)
            {
                return 0;
            }
            return BoostPerLevel[level - 1];
        }
    }
}

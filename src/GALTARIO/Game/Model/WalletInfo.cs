/*
 * Saved currency balances in a plain and an Obscured form. Both forms start GOLD at 100, and in
 * the Obscured form TechPoints and NanoPoints start at 0. The Obscured form copies all three
 * balances from either form.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model
{
    [Serializable]
    public class PersistentWalletInfo : PersistentInfo
    {
        public int TechPoints;
        public int NanoPoints;
        public int GOLD = 100;
    }

    [Serializable]
    public class ObscuredPersistentWalletInfo : PersistentInfo
    {
        public ObscuredInt TechPoints = 0;
        public ObscuredInt NanoPoints = 0;
        public ObscuredInt GOLD = 100;
        /// <summary>
        /// Any PersistentInfo type other than the two wallet forms leaves all balances as they
        /// were.
        /// </summary>
        public override void CopyInfo(PersistentInfo newInfo)
        {
            if (newInfo is PersistentWalletInfo)
            {
                PersistentWalletInfo info = (PersistentWalletInfo)newInfo;
                TechPoints = info.TechPoints;
                NanoPoints = info.NanoPoints;
                GOLD = info.GOLD;
            }
            else if(newInfo is ObscuredPersistentWalletInfo)
            {
                ObscuredPersistentWalletInfo info = (ObscuredPersistentWalletInfo)newInfo;
                TechPoints = info.TechPoints;
                NanoPoints = info.NanoPoints;
                GOLD = info.GOLD;
            }
        }
    }
}

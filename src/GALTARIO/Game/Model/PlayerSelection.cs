/*
 * Holds the player's current loadout (pilot, pilot weapon, mech, right and left mech weapons, and
 * suit) as model references, and converts it to and from a flat record of integer ids for saving.
 * Reading Info writes each slot's id into the record object from base.Info and returns it. Setting
 * Info copies the incoming record into _info, then turns each id back into a model through Storage
 * lookups. Because CopyInfo accepts both PersistentSelectionInfo and the Obscured variant, a
 * record of either form can be applied.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model
{
    /// <summary>
    /// Saved form of a selection: one integer id per loadout slot, with no model references.
    /// </summary>
    [Serializable]
    public class ObscuredPersistentSelectionInfo : PersistentInfo
    {
        public ObscuredInt PilotId;
        public ObscuredInt PilotWeaponId;
        public ObscuredInt MechId;
        public ObscuredInt MechWeaponRightId;
        public ObscuredInt MechWeaponLeftId;
        public ObscuredInt SuitId;
        /// <summary>
        /// Copies all six ids from either record form; any other PersistentInfo type is silently
        /// ignored and the current ids stay unchanged.
        /// </summary>
        public override void CopyInfo(PersistentInfo newInfo)
        {
            if (newInfo is PersistentSelectionInfo)
            {
                PersistentSelectionInfo info = (PersistentSelectionInfo)newInfo;
                PilotId = info.PilotId;
                PilotWeaponId = info.PilotWeaponId;
                MechId = info.MechId;
                MechWeaponRightId = info.MechWeaponRightId;
                MechWeaponLeftId = info.MechWeaponLeftId;
                SuitId = info.SuitId;
            }
            else if (newInfo is ObscuredPersistentSelectionInfo)
            {
                ObscuredPersistentSelectionInfo info = (ObscuredPersistentSelectionInfo)newInfo;
                PilotId = info.PilotId;
                PilotWeaponId = info.PilotWeaponId;
                MechId = info.MechId;
                MechWeaponRightId = info.MechWeaponRightId;
                MechWeaponLeftId = info.MechWeaponLeftId;
                SuitId = info.SuitId;
            }


        }


    }


    public class PlayerSelection : IModel
    {

        public PilotModel Pilot;
        public WeaponModel PilotWeapon;
        public MechModel Mech;
        public WeaponModel MechWeaponRight;
        public WeaponModel MechWeaponLeft;
        public SuitModel Suit;
        /// <summary>
        /// The parameterless form uses the fixed ID.General.PlayerSelection id, which Storage uses
        /// to find and replace this model.
        /// </summary>
        public PlayerSelection() : this(ID.General.PlayerSelection) { }
        public PlayerSelection(ID id) : base(id) {
            _info = new ObscuredPersistentSelectionInfo();
        }

        /// <summary>
        /// Getter and setter are mirror images: the getter flattens models to ids, and the setter
        /// resolves ids back to models.
        /// </summary>
        public override PersistentInfo Info
        {
            get {
                ObscuredPersistentSelectionInfo finfo = (ObscuredPersistentSelectionInfo)base.Info;
                // An empty slot is stored as 0, so a selection with no suit saves SuitId = 0.
                finfo.PilotId = (Pilot != null) ? Pilot.Id : 0;
                finfo.MechId = (Mech != null) ? Mech.Id : 0;
                finfo.SuitId = (Suit != null) ? Suit.Id : 0;

                finfo.PilotWeaponId = (PilotWeapon != null) ? PilotWeapon.Id : 0;
                finfo.MechWeaponLeftId = (MechWeaponLeft != null) ? MechWeaponLeft.Id : 0;
                finfo.MechWeaponRightId = (MechWeaponRight != null) ? MechWeaponRight.Id : 0;

                return finfo;
            }
            // The copy must come first, because the lookups below read the ids from _info rather
            // than from value; each slot gets whatever Storage returns for its id.
            set
            {
                _info.CopyInfo(value);
                var newinfo = (ObscuredPersistentSelectionInfo)_info;
                Pilot = Storage.GetPilot(newinfo.PilotId);
                Mech = Storage.GetMech(newinfo.MechId);
                Suit = Storage.GetSuit(newinfo.SuitId);

                PilotWeapon = Storage.GetWeapon(newinfo.PilotWeaponId);
                MechWeaponRight = Storage.GetWeapon(newinfo.MechWeaponRightId);
                MechWeaponLeft = Storage.GetWeapon(newinfo.MechWeaponLeftId);
            }
        }


        /// <summary>
        /// Typed accessor that goes through the Info getter, so the ids are refreshed from the
        /// current models before the record is returned.
        /// </summary>
        public ObscuredPersistentSelectionInfo GetInfo()
        {
            return (ObscuredPersistentSelectionInfo)Info;
        }


    }
}

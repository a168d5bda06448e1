/*
 * Overrides the player's loadout with IDs set in the inspector. On Awake it stores a new
 * PlayerSelection that holds the mech, pilot, suit and weapon IDs as ints, and it writes the
 * chosen skills into the stored mech, pilot and suit infos.
 */
using UnityEngine;
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;
using GALTARIO.Util;

namespace GALTARIO.Game.Scene
{
    public class PlayerSelectionInitializer : MonoBehaviour
    {
        [Header("Mech Setup Override")] public ID Mech;
        public ID Pilot;
        public ID Suit;

        public ID MechWeaponLeft;
        public ID MechWeaponRight;

        public ID SkillMech;
        public ID SkillPilot;
        public ID SkillSuit;

        private void Awake()
        {
            PlayerSelection ps = new PlayerSelection();
            PersistentSelectionInfo info = new PersistentSelectionInfo();
            info.MechId = Mech.ToInt();
            info.PilotId = Pilot.ToInt();
            info.SuitId = Suit.ToInt();
            info.MechWeaponLeftId = MechWeaponLeft.ToInt();
            info.MechWeaponRightId = MechWeaponRight.ToInt();

            // The skills go onto the stored models of the mech, pilot and suit named above, not
            // into the selection info.
            Storage.GetMech(Mech).GetInfo().SelectedSkill = SkillMech.ToInt();
            Storage.GetPilot(Pilot).GetInfo().SelectedSkill = SkillPilot.ToInt();
            Storage.GetSuit(Suit).GetInfo().SelectedSkill = SkillSuit.ToInt();

            ps.Info = info;
            Storage.PlayerSelection = ps;
        }
    }
}

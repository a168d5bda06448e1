/*
 * Two plain data holders: a prefab name paired with the data array it is instantiated with, and a
 * mech loadout of pilot, mech and weapon ids whose ToString lists only the assigned parts.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using InControl;
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;
using GALTARIO.Game.Scene;
using GALTARIO.Util;
using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Common.Core;
using UnityEngine.UI;

namespace GALTARIO.Game.Actor
{
    public class InstantiationData
    {
        /// <summary>
        /// Both fields are set once in the constructor. The array reference is stored as passed, so
        /// its contents can still change.
        /// </summary>
        public readonly string prefabName;
        public readonly object[] instantiationData;
        
        public InstantiationData(string prefabName, object[] instantiationData)
        {
            this.prefabName = prefabName;
            this.instantiationData = instantiationData;
        }
    }
    
    public class MechConfig
    {
        public ID Pilot;
        public ID PilotWeapon;
        
        public ID Mech;
        public ID MechWeaponRight;
        public ID MechWeaponLeft;

        /// <summary>
        /// Builds "MechConfig" followed by one " Name=value" entry per assigned id; only Mech set
        /// gives "MechConfig Mech=" plus its value. With nothing assigned it returns "MechConfig
        /// (empty)".
        /// </summary>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            if (!Pilot.IsNullOrUnassinged()) sb.AppendFormat(" Pilot={0}", Pilot);
            if (!PilotWeapon.IsNullOrUnassinged()) sb.AppendFormat(" PilotWeapon={0}", PilotWeapon);
            if (!Mech.IsNullOrUnassinged()) sb.AppendFormat(" Mech={0}", Mech);
            if (!MechWeaponRight.IsNullOrUnassinged()) sb.AppendFormat(" MechWeaponRight={0}", MechWeaponRight);
            if (!MechWeaponLeft.IsNullOrUnassinged()) sb.AppendFormat(" MechWeaponLeft={0}", MechWeaponLeft);
            if (sb.Length == 0) sb.Append(" (empty)");
            sb.Insert(0, "MechConfig");
            return sb.ToString();
        }
    }
}

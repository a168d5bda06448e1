/*
 * Builds the four playable pilots with fixed stats and passes them, in insertion order, to the
 * callback within the same call. Each pilot's ID pairs a name string with the ModelType field.
 * Each preferred mech ID ends with the segment that begins the pilot ID, such as Kv1n in
 * Kv1n.Kevin and KI.T1.Kv1n.
 */
using System.Collections.Generic;
using GALTARIO.Common;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model.Loader
{
    public class PilotModelLoader : ModelLoader
    {
        /// <summary>
        /// Read each time a pilot ID is built, so changing it on an instance before LoadModels
        /// gives all four pilot IDs another collection type.
        /// </summary>
        public ModelCollectionType ModelType = ModelCollectionType.PILOTS;

        public static PilotModelLoader Get
        {
            get { return new PilotModelLoader(); }
        }

        public override void LoadModels(LoadCallback onModelsLoaded)
        {
            var result = new List<IModel>();

            // Only this pilot gets true as the second constructor argument, and only it has an
            // UnlockCost of 0. Across the four pilots, InterfaceRating, CarryLimit and the four
            // bonus values each rise by one per entry, e.g. CarryLimit 100, 101, 102, 103.
            // Movement values, Health and the weapon list stay the same for all four.
            result.Add(new PilotModel(new ID("Kv1n.Kevin", ModelType), true)
            {
                PilotName = "Kevin",
                Description = "pilot.Kevin.desc",
                PreferredMechId = ID.StrToID("KI.T1.Kv1n"),
                Health = 100,
                InterfaceRating = 0.1f,
                CarryLimit = 100,
                BonusArmor = 2.0f,
                BonusSpeed = 3.0f,
                BonusRotation = 4.0f,
                MechInterfaceBonus = 5.1f,
                Speed = 100.0f,
                ReverseSpeed = 100.0f,
                StrafeSpeed = 100.0f,
                SprintSpeed = 130.0f,
                JumpForce = 20f,
                UnlockCost = 0,
                Skillset = ID.StrArrayToIDs(new string[] { "Kevin.Paranoia" }),
                CompatibleWeapons = ID.StrArrayToIDs(new string[] { "OCN.T1.PlasmaRifle", "OCN.T1.Stormrail" })
            });

            // Skill ID strings start with the pilot name; this pilot has two skills, as does
            // Grenadier, while Kevin and MercDoe have one each.
            result.Add(new PilotModel(new ID("iBall.Juli", ModelType))
            {
                PilotName = "Juli",
                Description = "pilot.Juli.desc",
                PreferredMechId = ID.StrToID("OCN.T1.iBall"),
                Health = 100,
                InterfaceRating = 1.1f,
                CarryLimit = 101,
                BonusArmor = 3.0f,
                BonusSpeed = 4.0f,
                BonusRotation = 5.0f,
                MechInterfaceBonus = 6.1f,
                Speed = 100.0f,
                ReverseSpeed = 100.0f,
                StrafeSpeed = 100.0f,
                SprintSpeed = 130.0f,
                JumpForce = 20f,
                UnlockCost = 7500,
                Skillset = ID.StrArrayToIDs(new string[] { "Juli.WhistlingDeath", "Juli.DetachedSoul" }),
                CompatibleWeapons = ID.StrArrayToIDs(new string[] { "OCN.T1.PlasmaRifle", "OCN.T1.Stormrail" }) 
            });

            // UnlockCost does not follow entry order: the last three entries cost 7500, 6500 and
            // 5000.
            result.Add(new PilotModel(new ID("SentryMk1.Grenadier", ModelType))
            {
                PilotName = "Grenadier",
                Description = "pilot.Grenadier.desc",
                PreferredMechId = ID.StrToID("FR.T1.SentryMk1"),
                Health = 100,
                InterfaceRating = 2.1f,
                CarryLimit = 102,
                BonusArmor = 4.0f,
                BonusSpeed = 5.0f,
                BonusRotation = 6.0f,
                MechInterfaceBonus = 7.1f,
                Speed = 100.0f,
                ReverseSpeed = 100.0f,
                StrafeSpeed = 100.0f,
                SprintSpeed = 130.0f,
                JumpForce = 20f,
                UnlockCost = 6500,
                Skillset = ID.StrArrayToIDs(new string[] { "Grenadier.ColdSteel", "Grenadier.Callous" }),
                CompatibleWeapons = ID.StrArrayToIDs(new string[] { "OCN.T1.PlasmaRifle", "OCN.T1.Stormrail" })
            });

            // SprintSpeed is 1.3 times Speed for every pilot here (130 against 100), and both
            // weapon IDs are shared by all four pilots.
            result.Add(new PilotModel(new ID("SeaClaw.MercDoe", ModelType))
            {
                PilotName = "MercDoe",
                Description = "pilot.MercDoe.desc",
                PreferredMechId = ID.StrToID("AMI.T1.SeaClaw"),
                Health = 100,
                InterfaceRating = 3.1f,
                CarryLimit = 103,
                BonusArmor = 5.0f,
                BonusSpeed = 6.0f,
                BonusRotation = 7.0f,
                MechInterfaceBonus = 8.1f,
                Speed = 100.0f,
                ReverseSpeed = 100.0f,
                StrafeSpeed = 100.0f,
                SprintSpeed = 130.0f,
                JumpForce = 20f,
                UnlockCost = 5000,
                Skillset = ID.StrArrayToIDs(new string[] { "MercDoe.Professional" }),
                CompatibleWeapons = ID.StrArrayToIDs(new string[] { "OCN.T1.PlasmaRifle", "OCN.T1.Stormrail" }) 
            });

            // A null callback leaves the list built but unused.
            if (onModelsLoaded != null)
                onModelsLoaded(result);
        }
    }
}

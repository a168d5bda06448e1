/*
 * Builds the fixed catalogue of mech definitions in code and hands it to a callback as one list.
 * Get or the constructor creates a loader, and LoadModels then builds fifteen MechModel entries:
 * twelve regular ones, four per tier 1 to 3, followed by three premium ones. Every entry's ID
 * carries the instance's ModelType. Each entry is filled by an object initializer, then all
 * entries get InitInternalState, and only then is the finished list passed to the callback.
 * Nothing persists between calls, so each LoadModels call builds new objects.
 */
namespace GALTARIO.Game.Model.Loader
{
    using System.Collections.Generic;
    using UnityEngine;
    using GALTARIO.Common.Model;

    /// <summary>
    /// Mech model loader.
    /// </summary>
    public class MechModelLoader : ModelLoader
    {
        /// <summary>
        /// Model the type
        /// </summary>
        public ModelCollectionType ModelType = ModelCollectionType.MECHS;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static MechModelLoader Get
        {
            // Get is static, so callers can reach a loader without holding one, for example
            // MechModelLoader.Get.LoadModels(callback). It is a property, not a stored field, so
            // its body runs again on every read.
            get
            {
                // Each read returns a new loader rather than a cached one, so two reads of Get
                // give two different objects. A ModelType changed on one of them never reaches the
                // next; each new instance starts again with ModelType set to MECHS by its field
                // initializer.
                return new MechModelLoader();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GALTARIO.Game.Model.Loader.MechModelLoader"/>
        /// class.
        /// </summary>
        public MechModelLoader()
        {
        }

        /// <summary>
        /// Load models from data source and send them to callback as a list.
        /// </summary>
        /// <param name='onModelsLoaded'>
        /// On models loaded.
        /// </param>
        public override void LoadModels(LoadCallback onModelsLoaded)
        {
            // The list is typed as IModel, though every entry added below is a MechModel, and
            // entries stay in the order they are added: regular mechs first, then the premium
            // block. Regular IDs take the form manufacturer.tier.name, and premium IDs add
            // Premium, as in AMI.T1.Premium.GoldClaw. Each mech lists six upgrade IDs, all built
            // from its MechName. In tiers 1 and 2 most PurchaseCost values are three times
            // ResearchCost, for example 5750 × 3 = 17250 for iBall, while NightShield and the
            // tier-3 mechs are only close to that. Premium entries set PremiumCost and leave
            // PurchaseCost unset.
            List<IModel> models = new List<IModel>();

            
            // Default items
                                     
            //iBall
            models.Add(new MechModel(new ID("OCN.T1.iBall", ModelType))
            {
                MechName = "iBall",
                MechManufacturer = ID.StrToID("OCN"),
                Description = "mech.iball.desc",
                Tier = 1,
                CompatibleWeaponIds = ID.StrArrayToIDs(new string[] {"OCN.T1.Defiant20mm", "OCN.T1.RapidPack", "OCN.T1.ShotgunPack"
                }),
                UpgradeIds = ID.StrArrayToIDs(new string[] { "iBall.Drivetrain.Upgrade", "iBall.Parking.Guide", "iBall.Directional.stabilization", "iBall.Armored.Core", "iBall.Superior.Drivetrain", "iBall.Reinforced.Structure" }),
                Level = 1,
                Health = 500,
                WeaponSlots = 1,
                Speed = 18.0f,
                ReverseSpeed = 14.0f,
                StrafeSpeed = 16.0f,
                SprintSpeed = 34.0f,
                JumpForce = 0f,
                TurretRotation = 2f,
                DriveTrainRotation = 1f,
                Armor = 100,
                ResearchCost = 5750,
                PurchaseCost = 17250
            });

            //SentryMk1
            models.Add(new MechModel(new ID("FR.T1.SentryMk1", ModelType))
            {
                MechName = "SentryMk1",
                MechManufacturer = ID.StrToID("Feng-Ryu"),
                Description = "mech.mk1.desc",
                Tier = 1,
                CompatibleWeaponIds = ID.StrArrayToIDs(new string[] { "KWe.T1.RCC50mm", "KWe.T1.CGL", "KWe.T1.SVC" }),
                UpgradeIds = ID.StrArrayToIDs(new string[] { "SentryMk1.Drivetrain.Upgrade", "SentryMk1.Parking.Guide", "SentryMk1.Directional.stabilization", "SentryMk1.Armored.Core", "SentryMk1.Superior.Drivetrain", "SentryMk1.Reinforced.Structure" }),
                Level = 1,
                Health = 580,
                WeaponSlots = 2,
                Speed = 14.0f,
                ReverseSpeed = 10.0f,
                StrafeSpeed = 12.0f,
                SprintSpeed = 27.0f,
                JumpForce = 0f,
                TurretRotation = 2f,
                DriveTrainRotation = 1f,
		        Armor = 100,
                ResearchCost = 5250,
                PurchaseCost = 15750
            });

            //SeaClaw
            models.Add(new MechModel(new ID("AMI.T1.SeaClaw", ModelType))
            {
                MechName = "SeaClaw",
                MechManufacturer = ID.StrToID("AMI"),
                Description = "mech.sea.desc",
                Tier = 1,
                CompatibleWeaponIds = ID.StrArrayToIDs(new string[] {"AMI.T1.Vulcanizer30mm",
                                                                    "AMI.T1.DualMinigun20mm",
                                                                    "AMI.T1.Volcannon",
                                                                    "AMI.T1.Premium.Vulcanizer.Mk2"}),
                UpgradeIds = ID.StrArrayToIDs(new string[] 
                 { "SeaClaw.Drivetrain.Upgrade", "SeaClaw.Parking.Guide", "SeaClaw.Directional.stabilization", "SeaClaw.Armored.Core", "SeaClaw.Superior.Drivetrain", "SeaClaw.Reinforced.Structure" 
                 }),
                Level = 1,
                Health = 600,
                WeaponSlots = 2,
                Speed = 16.0f,
                ReverseSpeed = 12.0f,
                StrafeSpeed = 14.0f,
                SprintSpeed = 27.0f,
                JumpForce = 0f,
                TurretRotation = 2f,
                DriveTrainRotation = 1f,
                Armor = 100,
                ResearchCost = 5000,
                PurchaseCost = 15000
            });

            //Kv1n
            models.Add(new MechModel(new ID("KI.T1.Kv1n", ModelType), true)
            {
                MechName = "Kv1n",
                MechManufacturer = ID.StrToID("K-Industries"),
                Description = "mech.kv1n.desc",
                Tier = 1,
                CompatibleWeaponIds = ID.StrArrayToIDs(new string[] { "KW.T1.RapidCannon50mm", "KW.T1.ScatterSpark", "KW.T1.Vector" }),
                UpgradeIds = ID.StrArrayToIDs(new string[] 
                 { "Kv1n.Drivetrain.Upgrade", "Kv1n.Parking.Guide", "Kv1n.Directional.stabilization", "Kv1n.Armored.Core", "Kv1n.Superior.Drivetrain", "Kv1n.Reinforced.Structure" 
                 }),
                Level = 1,
                Health = 800,
                WeaponSlots = 2,
                Speed = 12.0f,
                ReverseSpeed = 10.0f,
                StrafeSpeed = 10.0f,
                SprintSpeed = 27.0f,
                JumpForce = 0f,
				TurretRotation = 2f,
                DriveTrainRotation = 1f,
                Armor = 100,
                ResearchCost = 0, // Can't research this one
                PurchaseCost = 0 // Can't purchase this one
            });
            

            //Night Shield
            models.Add(new MechModel(new ID("OCN.T2.NightShield", ModelType))
            {
                MechName = "NightShield",
                MechManufacturer = ID.StrToID("OCN"),
                Description = "mech.nightshield.desc",
                Tier = 2,
                CompatibleWeaponIds = ID.StrArrayToIDs(new string[] { "OCN.T2.Defiant20mm", "OCN.T2.RapidPack", "OCN.T2.ShotgunPack" }),
                UpgradeIds = ID.StrArrayToIDs(new string[] 
                 { "NightShield.Drivetrain.Upgrade", "NightShield.Parking.Guide", "NightShield.Directional.stabilization", "NightShield.Armored.Core", "NightShield.Superior.Drivetrain", "NightShield.Reinforced.Structure" 
                 }),
                Level = 1,
                Health = 1000,
                WeaponSlots = 2,
                Speed = 14.0f,
                ReverseSpeed = 12.0f,
                StrafeSpeed = 12.0f,
                SprintSpeed = 34.0f,
                JumpForce = 0f,
                TurretRotation = 2f,
                DriveTrainRotation = 1f,
                Armor = 100,
                ResearchCost = 11000,
                PurchaseCost = 32800
            });

            //SentryMk2
            models.Add(new MechModel(new ID("FR.T2.SentryMk2", ModelType))
            {
                MechName = "SentryMk2",
                MechManufacturer = ID.StrToID("Feng-Ryu"),
                Description = "mech.mk2.desc",
                Tier = 2,
                CompatibleWeaponIds = ID.StrArrayToIDs(new string[] { "KWe.T2.RCC50mm", "KWe.T2.CGL", "KWe.T2.SVC" }),
                UpgradeIds = ID.StrArrayToIDs(new string[] { "SentryMk2.Drivetrain.Upgrade", "SentryMk2.Parking.Guide", "SentryMk2.Directional.stabilization", "SentryMk2.Armored.Core", "SentryMk2.Superior.Drivetrain", "SentryMk2.Reinforced.Structure" }),
                Level = 1,
                Health = 810,
                WeaponSlots = 2,
                Speed = 14.0f,
                ReverseSpeed = 10.0f,
                StrafeSpeed = 12.0f,
                SprintSpeed = 27.0f,
                JumpForce = 0f,
                TurretRotation = 2f,
                DriveTrainRotation = 1f,
		        Armor = 100,
                ResearchCost = 10000,
                PurchaseCost = 30000
            });
        
            //SkyClaw
            models.Add(new MechModel(new ID("AMI.T2.SkyClaw", ModelType))
            {
                MechName = "SkyClaw",
                MechManufacturer = ID.StrToID("AMI"),
                Description = "mech.sky.desc",
                Tier = 2,
                CompatibleWeaponIds = ID.StrArrayToIDs(new string[] {"AMI.T2.Vulcanizer30mm",
                                                                    "AMI.T2.DualMinigun20mm",
                                                                    "AMI.T2.Volcannon"}),
                UpgradeIds = ID.StrArrayToIDs(new string[] 
                 { "SkyClaw.Drivetrain.Upgrade", "SkyClaw.Parking.Guide", "SkyClaw.Directional.stabilization", "SkyClaw.Armored.Core", "SkyClaw.Superior.Drivetrain", "SkyClaw.Reinforced.Structure" 
                 }),
                Level = 1,
                Health = 840,
                WeaponSlots = 2,
                Speed = 16.0f,
                ReverseSpeed = 12.0f,
                StrafeSpeed = 14.0f,
                SprintSpeed = 27.0f,
                JumpForce = 0f,
                TurretRotation = 2f,
                DriveTrainRotation = 1f,
                Armor = 100,
                ResearchCost = 9500,
                PurchaseCost = 28500
            });

            //Kv1n-axiom
            models.Add(new MechModel(new ID("KI.T2.Kv1n-axiom", ModelType))
            {
                MechName = "Kv1n-axiom",
                MechManufacturer = ID.StrToID("K-Industries"),
                Description = "mech.axiom.desc",
                Tier = 2,
                CompatibleWeaponIds = ID.StrArrayToIDs(new string[] {   "KW.T2.RapidCannon50mm",
                                                                        "KW.T2.ScatterSpark",
                                                                        "KW.T2.Vector"       
                }),
                UpgradeIds = ID.StrArrayToIDs(new string[] 
                 { "Kv1n-axiom.Drivetrain.Upgrade", "Kv1n-axiom.Parking.Guide", "Kv1n-axiom.Directional.stabilization", "Kv1n-axiom.Armored.Core", "Kv1n-axiom.Superior.Drivetrain", "Kv1n-axiom.Reinforced.Structure" 
                 }),
                Level = 1,
                Health = 1120,
                WeaponSlots = 2,
                Speed = 12.0f,
                ReverseSpeed = 10.0f,
                StrafeSpeed = 10.0f,
                SprintSpeed = 27.0f,
                JumpForce = 0f,
                TurretRotation = 2f,
                DriveTrainRotation = 1f,
                Armor = 100,
                ResearchCost = 10500,
                PurchaseCost = 31500
            });

            // Night Crest
            models.Add(new MechModel(new ID("OCN.T3.NightCrest", ModelType))
            {
                MechName = "NightCrest",
                MechManufacturer = ID.StrToID("OCN"),
                Description = "mech.nightcrest.desc",
                Tier = 3,
                CompatibleWeaponIds = ID.StrArrayToIDs(new string[] { "OCN.T3.Defiant20mm", "OCN.T3.RapidPack", "OCN.T3.ShotgunPack" }),
                UpgradeIds = ID.StrArrayToIDs(new string[] 
                 { "NightCrest.Drivetrain.Upgrade", "NightCrest.Parking.Guide", "NightCrest.Directional.stabilization", "NightCrest.Armored.Core", "NightCrest.Superior.Drivetrain", "NightCrest.Reinforced.Structure" 
                 }),
                Level = 1,
                Health = 1400,
                WeaponSlots = 2,
                Speed = 14.0f,
                ReverseSpeed = 12.0f,
                StrafeSpeed = 12.0f,
                SprintSpeed = 34.0f,
                JumpForce = 0f,
                TurretRotation = 2f,
                DriveTrainRotation = 1f,
                Armor = 100,
                ResearchCost = 20800,
                PurchaseCost = 62300
            });

            //SentryMk3
            models.Add(new MechModel(new ID("FR.T3.SentryMk3", ModelType))
            {
                MechName = "SentryMk3",
                MechManufacturer = ID.StrToID("Feng-Ryu"),
                Description = "mech.mk3.desc",
                Tier = 3,
                CompatibleWeaponIds = ID.StrArrayToIDs(new string[] { "KWe.T3.RCC50mm", "KWe.T3.CGL", "KWe.T3.SVC" }),
                UpgradeIds = ID.StrArrayToIDs(new string[] { "SentryMk3.Drivetrain.Upgrade", "SentryMk3.Parking.Guide", "SentryMk3.Directional.stabilization", "SentryMk3.Armored.Core", "SentryMk3.Superior.Drivetrain", "SentryMk3.Reinforced.Structure" }),
                Level = 1,
                Health = 1140,
                WeaponSlots = 2,
                Speed = 14.0f,
                ReverseSpeed = 10.0f,
                StrafeSpeed = 12.0f,
                SprintSpeed = 27.0f,
                JumpForce = 0f,
                TurretRotation = 2f,
                DriveTrainRotation = 1f,
		        Armor = 100,
                ResearchCost = 18900,
                PurchaseCost = 56900
            });

            //EarthClaw
            models.Add(new MechModel(new ID("AMI.T3.EarthClaw", ModelType))
            {
                MechName = "EarthClaw",
                MechManufacturer = ID.StrToID("AMI"),
                Description = "mech.earth.desc",
                Tier = 3,
                CompatibleWeaponIds = ID.StrArrayToIDs(new string[] {"AMI.T3.Vulcanizer30mm",
                                                                    "AMI.T3.DualMinigun20mm",
                                                                    "AMI.T3.Volcannon"}),
                UpgradeIds = ID.StrArrayToIDs(new string[] 
                 { "EarthClaw.Drivetrain.Upgrade", "EarthClaw.Parking.Guide", "EarthClaw.Directional.stabilization", "EarthClaw.Armored.Core", "EarthClaw.Superior.Drivetrain", "EarthClaw.Reinforced.Structure" 
                 }),
                Level = 1,
                Health = 1180,
                WeaponSlots = 2,
                Speed = 16.0f,
                ReverseSpeed = 12.0f,
                StrafeSpeed = 14.0f,
                SprintSpeed = 27.0f,
                JumpForce = 0f,
                TurretRotation = 2f,
                DriveTrainRotation = 1f,
                Armor = 100,
                ResearchCost = 18000,
                PurchaseCost = 54200
            });

            //Kv1n-exine
            models.Add(new MechModel(new ID("KI.T3.Kv1n-exine", ModelType))
            {
                MechName = "Kv1n-exine",
                MechManufacturer = ID.StrToID("K-Industries"),
                Description = "mech.exine.desc",
                Tier = 3,
                CompatibleWeaponIds = ID.StrArrayToIDs(new string[] {   "KW.T3.RapidCannon50mm",
                                                                        "KW.T3.ScatterSpark",
                                                                        "KW.T3.Vector"           
                }),
                UpgradeIds = ID.StrArrayToIDs(new string[] 
                 { "Kv1n-exine.Drivetrain.Upgrade", "Kv1n-exine.Parking.Guide", "Kv1n-exine.Directional.stabilization", "Kv1n-exine.Armored.Core", "Kv1n-exine.Superior.Drivetrain", "Kv1n-exine.Reinforced.Structure" 
                 }),
                Level = 1,
                Health = 1570,
                WeaponSlots = 2,
                Speed = 12.0f,
                ReverseSpeed = 10.0f,
                StrafeSpeed = 10.0f,
                SprintSpeed = 27.0f,
                JumpForce = 0f,
                TurretRotation = 2f,
                DriveTrainRotation = 1f,
                Armor = 100,
                ResearchCost = 19900,
                PurchaseCost = 59900
            });
        
            /** Premium items **/

            #region GOLD
            // golden claw
            models.Add(new MechModel(new ID("AMI.T1.Premium.GoldClaw", ModelType))
            {
                MechName = "GoldClaw",
                MechManufacturer = ID.StrToID("AMI"),
                Description = string.Empty,
                Tier = 1,
                IsPremium = true,
                CompatibleWeaponIds = ID.StrArrayToIDs(new string[] {"AMI.T1.Vulcanizer30mm",
                                                                    "AMI.T1.DualMinigun20mm",
                                                                    "AMI.T1.Volcannon", 
                                                                    "AMI.T1.Premium.Vulcanizer.Mk2"}),
                UpgradeIds = ID.StrArrayToIDs(new string[] 
                 { "GoldClaw.Drivetrain.Upgrade", "GoldClaw.Parking.Guide", "GoldClaw.Directional.stabilization", "GoldClaw.Armored.Core", "GoldClaw.Superior.Drivetrain", "GoldClaw.Reinforced.Structure" 
                 }),
                Level = 1,
                Health = 600,
                WeaponSlots = 2,
                Speed = 16.0f,
                ReverseSpeed = 12.0f,
                StrafeSpeed = 14.0f,
                SprintSpeed = 27.0f,
                JumpForce = 0f,
                TurretRotation = 2f,
                DriveTrainRotation = 1f,
                Armor = 100,
                ResearchCost = 1000,
                PremiumCost = 400
            });

            // Nightsphere
            models.Add(new MechModel(new ID("OCN.T2.Premium.NightSphere", ModelType))
            {
                MechName = "NightSphere",
                MechManufacturer = ID.StrToID("OCN"),
                Description = string.Empty,
                Tier = 2,
                IsPremium = true,
                CompatibleWeaponIds = ID.StrArrayToIDs(new string[] { "OCN.T2.Defiant20mm", "OCN.T2.RapidPack", "OCN.T2.ShotgunPack" }),
                UpgradeIds = ID.StrArrayToIDs(new string[] 
                 { "NightSphere.Drivetrain.Upgrade", "NightSphere.Parking.Guide", "NightSphere.Directional.stabilization", "NightSphere.Armored.Core", "NightSphere.Superior.Drivetrain", "NightSphere.Reinforced.Structure" 
                 }),
                Level = 2,
                Health = 700,
                WeaponSlots = 1,
                Speed = 18.0f,
                ReverseSpeed = 14.0f,
                StrafeSpeed = 16.0f,
                SprintSpeed = 34.0f,
                JumpForce = 0f,
                TurretRotation = 2f,
                DriveTrainRotation = 1f,
                Armor = 100,
                ResearchCost = 1000,
                PremiumCost = 650
            });

            //SuperSentry
            models.Add(new MechModel(new ID("FR.T3.Premium.SuperSentry", ModelType))
            {
                MechName = "SuperSentry",
                MechManufacturer = ID.StrToID("Feng-Ryu"),
                Description = string.Empty,
                Tier = 3,
                IsPremium = true,
                CompatibleWeaponIds = ID.StrArrayToIDs(new string[] { "KWe.T3.RCC50mm", "KWe.T3.CGL", "KWe.T3.SVC" }),
                UpgradeIds = ID.StrArrayToIDs(new string[] { "SuperSentry.Drivetrain.Upgrade", "SuperSentry.Parking.Guide", "SuperSentry.Directional.stabilization", "SuperSentry.Armored.Core", "SuperSentry.Superior.Drivetrain", "SuperSentry.Reinforced.Structure" }),
                Level = 3,
                Health = 1140,
                WeaponSlots = 2,
                Speed = 14.0f,
                ReverseSpeed = 10.0f,
                StrafeSpeed = 12.0f,
                SprintSpeed = 27.0f,
                JumpForce = 0f,
                TurretRotation = 2f,
                DriveTrainRotation = 1f,
                Armor = 100,
                ResearchCost = 1000,
                PremiumCost = 1000
            });
            #endregion


            // Each entry is cast from IModel to MechModel by the foreach, which works because only
            // MechModel objects are added above; adding any other IModel type would throw
            // InvalidCastException here. The loop comes after every object initializer has
            // finished, so InitInternalState sees the final values of Tier, Health, Speed and the
            // other properties. It must also run before the callback, so that receivers only ever
            // get entries already initialized this way.
            foreach (MechModel mech in models)
                mech.InitInternalState();

            // A null callback is allowed: the models are still built and initialized, then dropped
            // when the method returns. A non-null callback runs at once on the calling thread,
            // before LoadModels returns. It receives the same list object built here, not a copy,
            // so changes it makes to that list affect nothing else in this loader.
            if (onModelsLoaded != null)
                onModelsLoaded(models);
        }
    }
}

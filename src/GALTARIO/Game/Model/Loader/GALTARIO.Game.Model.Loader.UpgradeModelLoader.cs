/*
 * Builds a fixed catalogue of mech upgrade models in code and hands it to a callback supplied by
 * the caller. LoadModels creates one UpgradeModel for each mech and upgrade slot and tags it with
 * an ID whose collection type comes from the ModelType field. It adds them in a set order to a
 * list of IModel. The list holds fifteen mechs with six upgrades each, ninety entries in all,
 * grouped into price tiers that share costs and boosts. Nothing is read from disk or network, and
 * the callback runs synchronously before LoadModels returns.
 */
using System;
using System.Collections.Generic;
using System.Xml.Xsl;
using CodeStage.AntiCheat.ObscuredTypes;

using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model.Loader
{
	/// <summary> Loader for mech upgrade meta data. </summary>	
	public class UpgradeModelLoader : ModelLoader
	{
		/// <summary>
		/// Collection type stamped into every ID built in LoadModels. Its initializer runs when the
		/// loader is constructed, so it already holds UPGRADES by the time LoadModels can be
		/// called. Because it is a public, writable instance field, a caller that assigns another
		/// value first changes the type carried by all ninety IDs of that load.
		/// </summary>
		public ModelCollectionType ModelType = ModelCollectionType.UPGRADES;

		/// <summary>
		/// Creates a new UpgradeModelLoader on each read rather than returning a shared instance.
		/// Two reads give two separate objects, each with its own ModelType field, and no data is
		/// kept between loads. Typical use is UpgradeModelLoader.Get.LoadModels(callback).
		/// </summary>
		public static UpgradeModelLoader Get
		{
			get { return new UpgradeModelLoader(); }
		}

		/// <summary> Load mech upgrade models. </summary>
		public override void LoadModels( LoadCallback onModelsLoaded )
		{
			// Typed as List<IModel> so it can be passed straight to the callback, which means each
			// UpgradeModel added below has to be usable as an IModel. Entries keep the order in
			// which they are added: mech by mech, six slots per mech, always in the slot order
			// HEALTH, ARMOR, SPEED, SPEED, REVERSE_SPEED, STRAFE.
			var upgrades = new List<IModel>();

			// Opens the iBall group. Every group follows the same pattern: an ID string of the
			// form '<mech>.<slot>', name and description keys, an UpgradeType, a ResearchCost, and
			// CostPerLevel and BoostPerLevel arrays of one element each, so index 0 is the only
			// level either array has. Here CostPerLevel is three times ResearchCost: 2280 × 3 =
			// 6840. HEALTH slots use a boost of 0.15 in every group.
			upgrades.Add( new UpgradeModel( new ID( "iBall.Reinforced.Structure", ModelType ) )
    {
        UpgradeName = "mech.iball.upgrade.1.title",
        Description = "mech.iball.upgrade.1.desc",
        Type = UpgradeType.HEALTH,
        ResearchCost = 2280,
        CostPerLevel = new int[] { 6840 },
        BoostPerLevel = new float[] { 0.15f }
    } );
            // ARMOR slot, with costs 1020 and 3040. Because 1020 × 3 is 3060, the two costs are
            // independent literals. Anyone rebalancing must set both values, since neither is
            // computed from the other.
            upgrades.Add( new UpgradeModel( new ID( "iBall.Armored.Core", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.2.title",
            Description = "mech.iball.upgrade.2.desc",
            Type = UpgradeType.ARMOR,
            ResearchCost = 1020,
            CostPerLevel = new int[] { 3040 },
            BoostPerLevel = new float[] { 0.1f }
        } );
            // The first of two SPEED slots per mech. It has boost 1 and costs 300 / 900, which
            // makes it the cheapest slot in this tier.
            upgrades.Add( new UpgradeModel( new ID( "iBall.Drivetrain.Upgrade", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.3.title",
            Description = "mech.iball.upgrade.3.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 300,
            CostPerLevel = new int[] { 900 },
            BoostPerLevel = new float[] { 1f }
        } );
            // The second SPEED slot has the same UpgradeType as Drivetrain.Upgrade but a boost of
            // 2 and higher costs: 1520 research and 1520 × 3 = 4560 per level. Only the ID, keys,
            // costs and boost tell the two apart, because their Type is the same.
            upgrades.Add( new UpgradeModel( new ID( "iBall.Superior.Drivetrain", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.4.title",
            Description = "mech.iball.upgrade.4.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 1520,
            CostPerLevel = new int[] { 4560 },
            BoostPerLevel = new float[] { 2f }
        } );
            // REVERSE_SPEED slot with boost 2 and costs 450 and 450 × 3 = 1350.
            upgrades.Add( new UpgradeModel( new ID( "iBall.Parking.Guide", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.5.title",
            Description = "mech.iball.upgrade.5.desc",
            Type = UpgradeType.REVERSE_SPEED,
            ResearchCost = 450,
            CostPerLevel = new int[] { 1350 },
            BoostPerLevel = new float[] { 2f }
        } );
            // STRAFE slot, the last of the six for each mech, with costs 675 and 675 × 3 = 2025.
            // The ID suffix 'Directional.stabilization' is spelled with a lower-case 's' in every
            // group, and the ID is built from the string exactly as written.
            upgrades.Add( new UpgradeModel( new ID( "iBall.Directional.stabilization", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.6.title",
            Description = "mech.iball.upgrade.6.desc",
            Type = UpgradeType.STRAFE,
            ResearchCost = 675,
            CostPerLevel = new int[] { 2025 },
            BoostPerLevel = new float[] { 2f }
        } );
            // SentryMk1 group. It has the same six slots, types, costs and boosts as iBall but
            // uses its own 'mech.mk1' name and description keys. The first four groups, iBall,
            // SentryMk1, SeaClaw and Kv1n, make up one price tier with identical numbers.
            upgrades.Add( new UpgradeModel( new ID( "SentryMk1.Reinforced.Structure", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.1.title",
            Description = "mech.mk1.upgrade.1.desc",
            Type = UpgradeType.HEALTH,
            ResearchCost = 2280,
            CostPerLevel = new int[] { 6840 },
            BoostPerLevel = new float[] { 0.15f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SentryMk1.Armored.Core", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.2.title",
            Description = "mech.mk1.upgrade.2.desc",
            Type = UpgradeType.ARMOR,
            ResearchCost = 1020,
            CostPerLevel = new int[] { 3040 },
            BoostPerLevel = new float[] { 0.1f }
        } );
            // Drivetrain.Upgrade for SentryMk1. It has the same 300 / 900 costs and boost 1 as the
            // matching iBall entry.
            upgrades.Add( new UpgradeModel( new ID( "SentryMk1.Drivetrain.Upgrade", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.3.title",
            Description = "mech.mk1.upgrade.3.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 300,
            CostPerLevel = new int[] { 900 },
            BoostPerLevel = new float[] { 1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SentryMk1.Superior.Drivetrain", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.4.title",
            Description = "mech.mk1.upgrade.4.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 1520,
            CostPerLevel = new int[] { 4560 },
            BoostPerLevel = new float[] { 2f }
        } );
            // Parking.Guide is a REVERSE_SPEED slot with boost 2. Superior Drivetrain and STRAFE
            // use the same value, so the plain Drivetrain is the only slot with a boost of 1.
            upgrades.Add( new UpgradeModel( new ID( "SentryMk1.Parking.Guide", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.5.title",
            Description = "mech.mk1.upgrade.5.desc",
            Type = UpgradeType.REVERSE_SPEED,
            ResearchCost = 450,
            CostPerLevel = new int[] { 1350 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SentryMk1.Directional.stabilization", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.6.title",
            Description = "mech.mk1.upgrade.6.desc",
            Type = UpgradeType.STRAFE,
            ResearchCost = 675,
            CostPerLevel = new int[] { 2025 },
            BoostPerLevel = new float[] { 2f }
        } );
            // SeaClaw group, the third in the first tier, using 'mech.sea' keys. Its numbers match
            // iBall slot for slot; for example, Parking.Guide is 450 / 1350.
            upgrades.Add( new UpgradeModel( new ID( "SeaClaw.Reinforced.Structure", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.1.title",
            Description = "mech.sea.upgrade.1.desc",
            Type = UpgradeType.HEALTH,
            ResearchCost = 2280,
            CostPerLevel = new int[] { 6840 },
            BoostPerLevel = new float[] { 0.15f }
        } );
            // The ARMOR boost is 0.1 in every group, compared with 0.15 for HEALTH. Like every
            // boost here, it is written straight into the array given to UpgradeModel.
            upgrades.Add( new UpgradeModel( new ID( "SeaClaw.Armored.Core", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.2.title",
            Description = "mech.sea.upgrade.2.desc",
            Type = UpgradeType.ARMOR,
            ResearchCost = 1020,
            CostPerLevel = new int[] { 3040 },
            BoostPerLevel = new float[] { 0.1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SeaClaw.Drivetrain.Upgrade", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.3.title",
            Description = "mech.sea.upgrade.3.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 300,
            CostPerLevel = new int[] { 900 },
            BoostPerLevel = new float[] { 1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SeaClaw.Superior.Drivetrain", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.4.title",
            Description = "mech.sea.upgrade.4.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 1520,
            CostPerLevel = new int[] { 4560 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SeaClaw.Parking.Guide", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.5.title",
            Description = "mech.sea.upgrade.5.desc",
            Type = UpgradeType.REVERSE_SPEED,
            ResearchCost = 450,
            CostPerLevel = new int[] { 1350 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SeaClaw.Directional.stabilization", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.6.title",
            Description = "mech.sea.upgrade.6.desc",
            Type = UpgradeType.STRAFE,
            ResearchCost = 675,
            CostPerLevel = new int[] { 2025 },
            BoostPerLevel = new float[] { 2f }
        } );
            // Kv1n group, the last in the first tier, with 'mech.kv1n' keys. Its IDs start with
            // 'Kv1n.', while the later Kv1n-axiom and Kv1n-exine groups use hyphenated prefixes,
            // so all three produce distinct ID strings.
            upgrades.Add( new UpgradeModel( new ID( "Kv1n.Reinforced.Structure", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.1.title",
            Description = "mech.kv1n.upgrade.1.desc",
            Type = UpgradeType.HEALTH,
            ResearchCost = 2280,
            CostPerLevel = new int[] { 6840 },
            BoostPerLevel = new float[] { 0.15f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "Kv1n.Armored.Core", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.2.title",
            Description = "mech.kv1n.upgrade.2.desc",
            Type = UpgradeType.ARMOR,
            ResearchCost = 1020,
            CostPerLevel = new int[] { 3040 },
            BoostPerLevel = new float[] { 0.1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "Kv1n.Drivetrain.Upgrade", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.3.title",
            Description = "mech.kv1n.upgrade.3.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 300,
            CostPerLevel = new int[] { 900 },
            BoostPerLevel = new float[] { 1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "Kv1n.Superior.Drivetrain", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.4.title",
            Description = "mech.kv1n.upgrade.4.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 1520,
            CostPerLevel = new int[] { 4560 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "Kv1n.Parking.Guide", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.5.title",
            Description = "mech.kv1n.upgrade.5.desc",
            Type = UpgradeType.REVERSE_SPEED,
            ResearchCost = 450,
            CostPerLevel = new int[] { 1350 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "Kv1n.Directional.stabilization", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.6.title",
            Description = "mech.kv1n.upgrade.6.desc",
            Type = UpgradeType.STRAFE,
            ResearchCost = 675,
            CostPerLevel = new int[] { 2025 },
            BoostPerLevel = new float[] { 2f }
        } );
            // NightShield opens the second tier, whose four groups share higher costs: HEALTH 9437
            // / 28312, ARMOR 3686 / 11059, Drivetrain 900 / 2700, Superior Drivetrain 5898 /
            // 17695, Parking 1440 / 4320 and STRAFE 2304 / 6912. Boosts are the same as in the
            // first tier. This group reuses the 'mech.iball' name and description keys, so its
            // text keys match iBall while its IDs and costs are its own.
            upgrades.Add( new UpgradeModel( new ID( "NightShield.Reinforced.Structure", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.1.title",
            Description = "mech.iball.upgrade.1.desc",
            Type = UpgradeType.HEALTH,
            ResearchCost = 9437,
            CostPerLevel = new int[] { 28312 },
            BoostPerLevel = new float[] { 0.15f }
        } );
            // Second-tier ARMOR: 3686 research and 11059 per level. Since 3686 × 3 is 11058, both
            // numbers have to be edited together if the tier is rebalanced.
            upgrades.Add( new UpgradeModel( new ID( "NightShield.Armored.Core", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.2.title",
            Description = "mech.iball.upgrade.2.desc",
            Type = UpgradeType.ARMOR,
            ResearchCost = 3686,
            CostPerLevel = new int[] { 11059 },
            BoostPerLevel = new float[] { 0.1f }
        } );
            // Second-tier Drivetrain: 900 × 3 = 2700 exactly. The HEALTH pair above is within one
            // unit of that ratio, since 9437 × 3 is 28311.
            upgrades.Add( new UpgradeModel( new ID( "NightShield.Drivetrain.Upgrade", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.3.title",
            Description = "mech.iball.upgrade.3.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 900,
            CostPerLevel = new int[] { 2700 },
            BoostPerLevel = new float[] { 1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "NightShield.Superior.Drivetrain", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.4.title",
            Description = "mech.iball.upgrade.4.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 5898,
            CostPerLevel = new int[] { 17695 },
            BoostPerLevel = new float[] { 2f }
        } );
            // Second-tier Parking.Guide: 1440 × 3 = 4320, exactly the cost per level.
            upgrades.Add( new UpgradeModel( new ID( "NightShield.Parking.Guide", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.5.title",
            Description = "mech.iball.upgrade.5.desc",
            Type = UpgradeType.REVERSE_SPEED,
            ResearchCost = 1440,
            CostPerLevel = new int[] { 4320 },
            BoostPerLevel = new float[] { 2f }
        } );
            // Second-tier STRAFE: 2304 × 3 = 6912, again exactly three times the research cost.
            upgrades.Add( new UpgradeModel( new ID( "NightShield.Directional.stabilization", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.6.title",
            Description = "mech.iball.upgrade.6.desc",
            Type = UpgradeType.STRAFE,
            ResearchCost = 2304,
            CostPerLevel = new int[] { 6912 },
            BoostPerLevel = new float[] { 2f }
        } );
            // SentryMk2, the second-tier counterpart of SentryMk1. It reuses the 'mech.mk1' keys
            // and takes the NightShield costs slot for slot.
            upgrades.Add( new UpgradeModel( new ID( "SentryMk2.Reinforced.Structure", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.1.title",
            Description = "mech.mk1.upgrade.1.desc",
            Type = UpgradeType.HEALTH,
            ResearchCost = 9437,
            CostPerLevel = new int[] { 28312 },
            BoostPerLevel = new float[] { 0.15f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SentryMk2.Armored.Core", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.2.title",
            Description = "mech.mk1.upgrade.2.desc",
            Type = UpgradeType.ARMOR,
            ResearchCost = 3686,
            CostPerLevel = new int[] { 11059 },
            BoostPerLevel = new float[] { 0.1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SentryMk2.Drivetrain.Upgrade", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.3.title",
            Description = "mech.mk1.upgrade.3.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 900,
            CostPerLevel = new int[] { 2700 },
            BoostPerLevel = new float[] { 1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SentryMk2.Superior.Drivetrain", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.4.title",
            Description = "mech.mk1.upgrade.4.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 5898,
            CostPerLevel = new int[] { 17695 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SentryMk2.Parking.Guide", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.5.title",
            Description = "mech.mk1.upgrade.5.desc",
            Type = UpgradeType.REVERSE_SPEED,
            ResearchCost = 1440,
            CostPerLevel = new int[] { 4320 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SentryMk2.Directional.stabilization", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.6.title",
            Description = "mech.mk1.upgrade.6.desc",
            Type = UpgradeType.STRAFE,
            ResearchCost = 2304,
            CostPerLevel = new int[] { 6912 },
            BoostPerLevel = new float[] { 2f }
        } );
            // SkyClaw, second tier. It reuses the 'mech.sea' keys and has the same costs as
            // NightShield and SentryMk2.
            upgrades.Add( new UpgradeModel( new ID( "SkyClaw.Reinforced.Structure", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.1.title",
            Description = "mech.sea.upgrade.1.desc",
            Type = UpgradeType.HEALTH,
            ResearchCost = 9437,
            CostPerLevel = new int[] { 28312 },
            BoostPerLevel = new float[] { 0.15f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SkyClaw.Armored.Core", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.2.title",
            Description = "mech.sea.upgrade.2.desc",
            Type = UpgradeType.ARMOR,
            ResearchCost = 3686,
            CostPerLevel = new int[] { 11059 },
            BoostPerLevel = new float[] { 0.1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SkyClaw.Drivetrain.Upgrade", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.3.title",
            Description = "mech.sea.upgrade.3.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 900,
            CostPerLevel = new int[] { 2700 },
            BoostPerLevel = new float[] { 1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SkyClaw.Superior.Drivetrain", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.4.title",
            Description = "mech.sea.upgrade.4.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 5898,
            CostPerLevel = new int[] { 17695 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SkyClaw.Parking.Guide", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.5.title",
            Description = "mech.sea.upgrade.5.desc",
            Type = UpgradeType.REVERSE_SPEED,
            ResearchCost = 1440,
            CostPerLevel = new int[] { 4320 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SkyClaw.Directional.stabilization", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.6.title",
            Description = "mech.sea.upgrade.6.desc",
            Type = UpgradeType.STRAFE,
            ResearchCost = 2304,
            CostPerLevel = new int[] { 6912 },
            BoostPerLevel = new float[] { 2f }
        } );
            // Kv1n-axiom completes the second tier with 'mech.kv1n' keys. Only the ID prefix and
            // the costs set it apart from the first-tier Kv1n entries.
            upgrades.Add( new UpgradeModel( new ID( "Kv1n-axiom.Reinforced.Structure", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.1.title",
            Description = "mech.kv1n.upgrade.1.desc",
            Type = UpgradeType.HEALTH,
            ResearchCost = 9437,
            CostPerLevel = new int[] { 28312 },
            BoostPerLevel = new float[] { 0.15f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "Kv1n-axiom.Armored.Core", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.2.title",
            Description = "mech.kv1n.upgrade.2.desc",
            Type = UpgradeType.ARMOR,
            ResearchCost = 3686,
            CostPerLevel = new int[] { 11059 },
            BoostPerLevel = new float[] { 0.1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "Kv1n-axiom.Drivetrain.Upgrade", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.3.title",
            Description = "mech.kv1n.upgrade.3.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 900,
            CostPerLevel = new int[] { 2700 },
            BoostPerLevel = new float[] { 1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "Kv1n-axiom.Superior.Drivetrain", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.4.title",
            Description = "mech.kv1n.upgrade.4.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 5898,
            CostPerLevel = new int[] { 17695 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "Kv1n-axiom.Parking.Guide", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.5.title",
            Description = "mech.kv1n.upgrade.5.desc",
            Type = UpgradeType.REVERSE_SPEED,
            ResearchCost = 1440,
            CostPerLevel = new int[] { 4320 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "Kv1n-axiom.Directional.stabilization", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.6.title",
            Description = "mech.kv1n.upgrade.6.desc",
            Type = UpgradeType.STRAFE,
            ResearchCost = 2304,
            CostPerLevel = new int[] { 6912 },
            BoostPerLevel = new float[] { 2f }
        } );
            // NightCrest opens the third tier: HEALTH 21298 / 63894, ARMOR 7370 / 22109,
            // Drivetrain 1500 / 4500, Superior Drivetrain 12528 / 37584, Parking 2550 / 7650 and
            // STRAFE 4335 / 13005. Check for HEALTH: 21298 × 3 = 63894. Boosts still match tiers
            // one and two, so from tier to tier only the costs change. This group reuses the
            // 'mech.iball' keys.
            upgrades.Add( new UpgradeModel( new ID( "NightCrest.Reinforced.Structure", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.1.title",
            Description = "mech.iball.upgrade.1.desc",
            Type = UpgradeType.HEALTH,
            ResearchCost = 21298,
            CostPerLevel = new int[] { 63894 },
            BoostPerLevel = new float[] { 0.15f }
        } );
            // Third-tier ARMOR: 7370 research and 22109 per level, while 7370 × 3 is 22110. As in
            // the other tiers, each cost is set separately.
            upgrades.Add( new UpgradeModel( new ID( "NightCrest.Armored.Core", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.2.title",
            Description = "mech.iball.upgrade.2.desc",
            Type = UpgradeType.ARMOR,
            ResearchCost = 7370,
            CostPerLevel = new int[] { 22109 },
            BoostPerLevel = new float[] { 0.1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "NightCrest.Drivetrain.Upgrade", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.3.title",
            Description = "mech.iball.upgrade.3.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 1500,
            CostPerLevel = new int[] { 4500 },
            BoostPerLevel = new float[] { 1f }
        } );
            // In this tier, Superior Drivetrain costs about eight times the plain Drivetrain
            // (12528 against 1500) for a boost of 2 instead of 1.
            upgrades.Add( new UpgradeModel( new ID( "NightCrest.Superior.Drivetrain", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.4.title",
            Description = "mech.iball.upgrade.4.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 12528,
            CostPerLevel = new int[] { 37584 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "NightCrest.Parking.Guide", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.5.title",
            Description = "mech.iball.upgrade.5.desc",
            Type = UpgradeType.REVERSE_SPEED,
            ResearchCost = 2550,
            CostPerLevel = new int[] { 7650 },
            BoostPerLevel = new float[] { 2f }
        } );
            // Third-tier STRAFE: 4335 × 3 = 13005.
            upgrades.Add( new UpgradeModel( new ID( "NightCrest.Directional.stabilization", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.6.title",
            Description = "mech.iball.upgrade.6.desc",
            Type = UpgradeType.STRAFE,
            ResearchCost = 4335,
            CostPerLevel = new int[] { 13005 },
            BoostPerLevel = new float[] { 2f }
        } );
            // SentryMk3, third tier, with 'mech.mk1' keys and the NightCrest costs.
            upgrades.Add( new UpgradeModel( new ID( "SentryMk3.Reinforced.Structure", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.1.title",
            Description = "mech.mk1.upgrade.1.desc",
            Type = UpgradeType.HEALTH,
            ResearchCost = 21298,
            CostPerLevel = new int[] { 63894 },
            BoostPerLevel = new float[] { 0.15f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SentryMk3.Armored.Core", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.2.title",
            Description = "mech.mk1.upgrade.2.desc",
            Type = UpgradeType.ARMOR,
            ResearchCost = 7370,
            CostPerLevel = new int[] { 22109 },
            BoostPerLevel = new float[] { 0.1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SentryMk3.Drivetrain.Upgrade", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.3.title",
            Description = "mech.mk1.upgrade.3.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 1500,
            CostPerLevel = new int[] { 4500 },
            BoostPerLevel = new float[] { 1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SentryMk3.Superior.Drivetrain", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.4.title",
            Description = "mech.mk1.upgrade.4.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 12528,
            CostPerLevel = new int[] { 37584 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SentryMk3.Parking.Guide", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.5.title",
            Description = "mech.mk1.upgrade.5.desc",
            Type = UpgradeType.REVERSE_SPEED,
            ResearchCost = 2550,
            CostPerLevel = new int[] { 7650 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SentryMk3.Directional.stabilization", ModelType ) )
        {
            UpgradeName = "mech.mk1.upgrade.6.title",
            Description = "mech.mk1.upgrade.6.desc",
            Type = UpgradeType.STRAFE,
            ResearchCost = 4335,
            CostPerLevel = new int[] { 13005 },
            BoostPerLevel = new float[] { 2f }
        } );
            // EarthClaw, third tier, with 'mech.sea' keys and the NightCrest costs.
            upgrades.Add( new UpgradeModel( new ID( "EarthClaw.Reinforced.Structure", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.1.title",
            Description = "mech.sea.upgrade.1.desc",
            Type = UpgradeType.HEALTH,
            ResearchCost = 21298,
            CostPerLevel = new int[] { 63894 },
            BoostPerLevel = new float[] { 0.15f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "EarthClaw.Armored.Core", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.2.title",
            Description = "mech.sea.upgrade.2.desc",
            Type = UpgradeType.ARMOR,
            ResearchCost = 7370,
            CostPerLevel = new int[] { 22109 },
            BoostPerLevel = new float[] { 0.1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "EarthClaw.Drivetrain.Upgrade", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.3.title",
            Description = "mech.sea.upgrade.3.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 1500,
            CostPerLevel = new int[] { 4500 },
            BoostPerLevel = new float[] { 1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "EarthClaw.Superior.Drivetrain", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.4.title",
            Description = "mech.sea.upgrade.4.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 12528,
            CostPerLevel = new int[] { 37584 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "EarthClaw.Parking.Guide", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.5.title",
            Description = "mech.sea.upgrade.5.desc",
            Type = UpgradeType.REVERSE_SPEED,
            ResearchCost = 2550,
            CostPerLevel = new int[] { 7650 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "EarthClaw.Directional.stabilization", ModelType ) )
        {
            UpgradeName = "mech.sea.upgrade.6.title",
            Description = "mech.sea.upgrade.6.desc",
            Type = UpgradeType.STRAFE,
            ResearchCost = 4335,
            CostPerLevel = new int[] { 13005 },
            BoostPerLevel = new float[] { 2f }
        } );
            // Kv1n-exine, the last group of the third tier, with 'mech.kv1n' keys and the
            // NightCrest costs.
            upgrades.Add( new UpgradeModel( new ID( "Kv1n-exine.Reinforced.Structure", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.1.title",
            Description = "mech.kv1n.upgrade.1.desc",
            Type = UpgradeType.HEALTH,
            ResearchCost = 21298,
            CostPerLevel = new int[] { 63894 },
            BoostPerLevel = new float[] { 0.15f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "Kv1n-exine.Armored.Core", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.2.title",
            Description = "mech.kv1n.upgrade.2.desc",
            Type = UpgradeType.ARMOR,
            ResearchCost = 7370,
            CostPerLevel = new int[] { 22109 },
            BoostPerLevel = new float[] { 0.1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "Kv1n-exine.Drivetrain.Upgrade", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.3.title",
            Description = "mech.kv1n.upgrade.3.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 1500,
            CostPerLevel = new int[] { 4500 },
            BoostPerLevel = new float[] { 1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "Kv1n-exine.Superior.Drivetrain", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.4.title",
            Description = "mech.kv1n.upgrade.4.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 12528,
            CostPerLevel = new int[] { 37584 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "Kv1n-exine.Parking.Guide", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.5.title",
            Description = "mech.kv1n.upgrade.5.desc",
            Type = UpgradeType.REVERSE_SPEED,
            ResearchCost = 2550,
            CostPerLevel = new int[] { 7650 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "Kv1n-exine.Directional.stabilization", ModelType ) )
        {
            UpgradeName = "mech.kv1n.upgrade.6.title",
            Description = "mech.kv1n.upgrade.6.desc",
            Type = UpgradeType.STRAFE,
            ResearchCost = 4335,
            CostPerLevel = new int[] { 13005 },
            BoostPerLevel = new float[] { 2f }
        } );
            // GoldClaw opens the last three groups. In these, ResearchCost is 0 and the single
            // CostPerLevel entry is 0, while the boosts keep their usual values: 0.15, 0.1, 1, 2,
            // 2 and 2 by slot. GoldClaw is the only group with its own 'mech.gold' keys.
            upgrades.Add( new UpgradeModel( new ID( "GoldClaw.Reinforced.Structure", ModelType ) )
        {
            UpgradeName = "mech.gold.upgrade.1.title",
            Description = "mech.gold.upgrade.1.desc",
            Type = UpgradeType.HEALTH,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 0.15f }
        } );
            // Zero-cost ARMOR: both cost fields are 0, but the 0.1 boost is the same as in the
            // paid ARMOR slots.
            upgrades.Add( new UpgradeModel( new ID( "GoldClaw.Armored.Core", ModelType ) )
        {
            UpgradeName = "mech.gold.upgrade.2.title",
            Description = "mech.gold.upgrade.2.desc",
            Type = UpgradeType.ARMOR,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 0.1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "GoldClaw.Drivetrain.Upgrade", ModelType ) )
        {
            UpgradeName = "mech.gold.upgrade.3.title",
            Description = "mech.gold.upgrade.3.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "GoldClaw.Superior.Drivetrain", ModelType ) )
        {
            UpgradeName = "mech.gold.upgrade.4.title",
            Description = "mech.gold.upgrade.4.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "GoldClaw.Parking.Guide", ModelType ) )
        {
            UpgradeName = "mech.gold.upgrade.5.title",
            Description = "mech.gold.upgrade.5.desc",
            Type = UpgradeType.REVERSE_SPEED,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "GoldClaw.Directional.stabilization", ModelType ) )
        {
            UpgradeName = "mech.gold.upgrade.6.title",
            Description = "mech.gold.upgrade.6.desc",
            Type = UpgradeType.STRAFE,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 2f }
        } );
            // NightSphere, a zero-cost group like GoldClaw, reusing the 'mech.iball' keys.
            upgrades.Add( new UpgradeModel( new ID( "NightSphere.Reinforced.Structure", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.1.title",
            Description = "mech.iball.upgrade.1.desc",
            Type = UpgradeType.HEALTH,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 0.15f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "NightSphere.Armored.Core", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.2.title",
            Description = "mech.iball.upgrade.2.desc",
            Type = UpgradeType.ARMOR,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 0.1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "NightSphere.Drivetrain.Upgrade", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.3.title",
            Description = "mech.iball.upgrade.3.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 1f }
        } );
            // The zero-cost Superior Drivetrain still has boost 2, the same as the paid versions
            // in every tier.
            upgrades.Add( new UpgradeModel( new ID( "NightSphere.Superior.Drivetrain", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.4.title",
            Description = "mech.iball.upgrade.4.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "NightSphere.Parking.Guide", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.5.title",
            Description = "mech.iball.upgrade.5.desc",
            Type = UpgradeType.REVERSE_SPEED,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "NightSphere.Directional.stabilization", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.6.title",
            Description = "mech.iball.upgrade.6.desc",
            Type = UpgradeType.STRAFE,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 2f }
        } );
            // SuperSentry is also zero-cost. Unlike the SentryMk groups, it uses the 'mech.iball'
            // keys rather than 'mech.mk1', so its text keys match iBall and NightSphere while its
            // IDs begin with 'SuperSentry.'.
            upgrades.Add( new UpgradeModel( new ID( "SuperSentry.Reinforced.Structure", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.1.title",
            Description = "mech.iball.upgrade.1.desc",
            Type = UpgradeType.HEALTH,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 0.15f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SuperSentry.Armored.Core", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.2.title",
            Description = "mech.iball.upgrade.2.desc",
            Type = UpgradeType.ARMOR,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 0.1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SuperSentry.Drivetrain.Upgrade", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.3.title",
            Description = "mech.iball.upgrade.3.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 1f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SuperSentry.Superior.Drivetrain", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.4.title",
            Description = "mech.iball.upgrade.4.desc",
            Type = UpgradeType.SPEED,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 2f }
        } );
            upgrades.Add( new UpgradeModel( new ID( "SuperSentry.Parking.Guide", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.5.title",
            Description = "mech.iball.upgrade.5.desc",
            Type = UpgradeType.REVERSE_SPEED,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 2f }
        } );
            // The ninetieth and last entry. After this Add the list is complete and is handed over
            // below without further changes.
            upgrades.Add( new UpgradeModel( new ID( "SuperSentry.Directional.stabilization", ModelType ) )
        {
            UpgradeName = "mech.iball.upgrade.6.title",
            Description = "mech.iball.upgrade.6.desc",
            Type = UpgradeType.STRAFE,
            ResearchCost = 0,
            CostPerLevel = new int[] { 0 },
            BoostPerLevel = new float[] { 2f }
        } );

			// The callback is optional. When it is null, the list is built and then dropped,
			// because nothing else here keeps a reference to it. When it is present, it receives
			// this same list synchronously before LoadModels returns, so the data is available as
			// soon as the call completes.
			if( onModelsLoaded != null )
				onModelsLoaded( upgrades );
		}
	}
}

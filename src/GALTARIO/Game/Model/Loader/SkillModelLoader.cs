/*
 * Builds the fixed catalogue of skill definitions in code and hands it to a callback supplied by
 * the caller. A caller gets an instance through Get and then calls LoadModels. LoadModels creates
 * one SkillModel per skill, keyed by an ID made from a dotted name and the instance's ModelType,
 * and appends them in source order to a single list. Each entry carries display strings, timing
 * values, an optional tier, an optional SkillType and a FactoryDescriptor string. The only output
 * is the callback argument, and each call builds a new list of new objects.
 */
using System;
using System.Collections.Generic;
using GALTARIO.Common.Model;
using GALTARIO.Game.Model.Loader;

namespace GALTARIO.Game.Model.Loader
{
/// <summary>
/// Subclass of ModelLoader whose LoadModels override supplies the skill entries; it keeps no state
/// beyond ModelType.
/// </summary>
public class SkillModelLoader : ModelLoader
{
    /// <summary>
    /// Every ID built in LoadModels reads this field, so it tags all skill IDs with the SKILLS
    /// collection; because it is a public, writable instance field, a caller that assigns it before
    /// LoadModels changes the collection type of every ID that call produces.
    /// </summary>
    public ModelCollectionType ModelType = ModelCollectionType.SKILLS;

    /// <summary>
    /// Returns a new loader on each access, not a shared instance, so a ModelType changed on one
    /// instance does not carry over to the next Get.
    /// </summary>
    public static SkillModelLoader Get
    {
        get
        {
            return new SkillModelLoader();
        }
    }


    /// <summary>
    /// Builds the whole list synchronously and calls onModelsLoaded once at the end; list order is
    /// the order of the Add calls below, and nothing rejects two entries with the same ID string.
    /// </summary>
    public override void LoadModels(LoadCallback onModelsLoaded)
    {
        List<IModel> models = new List<IModel>();

        // ID strings follow a dotted owner.skill form; those for suit skills, such as
        // KI.Hes.Focus, are the same strings SuitModelLoader lists in a suit's SkillSet, so
        // renaming one here needs the matching change there. The name and description fields here
        // hold dotted strings of the form skill.<name>.name rather than display text.
        models.Add(new SkillModel(new ID("Kevin.Paranoia", ModelType))
        {
            SkillName = "skill.paranoia.name",            
            Description = "skill.paranoia.desc",
            ActiveDescription = "skill.paranoia.activedesc",
            PassiveDescription = "skill.paranoia.passivedesc",
            Cooldown = 20.0f,
            Duration = 8.0f,
            Tier = 1,
            Type = SkillModel.SkillType.COMBINED,
            FactoryDescriptor = "GALTARIO.Game.Skill.Paranoia"
        });
        
        // Hope, like Spiteful, Rise and Vengeance, puts English wording straight into the name and
        // description fields. Its ActiveDescription says 10 seconds, matching Duration = 10.0f,
        // but nothing links the two, so changing one means editing the other by hand.
        models.Add(new SkillModel(new ID("Kevin.Hope", ModelType))
        {
            SkillName = "Hope",            
            Description = "At your darkest hour, cling to hope, when all other treads of light are cut",
            ActiveDescription = "Increases accuracy for 10 seconds. Resets cool down on all other skills.",
            PassiveDescription = "No effect",
            Cooldown = 20.0f,
            Duration = 10.0f,
			Tier = 10,
            Type = SkillModel.SkillType.COMBINED,
            FactoryDescriptor = "GALTARIO.Game.Skill.Hope"
        });
        
        // Cooldown and Duration are floats, and in every entry that sets both, Cooldown is the
        // larger, for example 15.0 against 4.0 here; only the data keeps this pattern, no code
        // checks it.
        models.Add(new SkillModel(new ID("Juli.WhistlingDeath", ModelType))
        {
            SkillName = "skill.whistlingdeath.name",
            Description = "skill.whistlingdeath.desc",
            ActiveDescription = "skill.whistlingdeath.activedesc",
            PassiveDescription = "skill.whistlingdeath.passivedesc",
            Cooldown = 15.0f,
            Duration = 4.0f,
            Tier = 1,
            Type = SkillModel.SkillType.COMBINED,
            FactoryDescriptor = "GALTARIO.Game.Skill.WhistlingDeath"
        });
        
        // DetachedSoul sets no Type, so it keeps whatever default SkillModel gives; the same holds
        // for each entry below that leaves out Type, Tier, Cooldown or Duration.
        models.Add(new SkillModel(new ID("Juli.DetachedSoul", ModelType))
        {
            SkillName = "skill.detachedsoul.name",
            Description = "skill.detachedsoul.desc",
            ActiveDescription = "skill.detachedsoul.activedesc",
            PassiveDescription = "skill.detachedsoul.passivedesc",
            Cooldown = 25.0f,
            Duration = 10.0f,
            Tier = 10,
            FactoryDescriptor = "GALTARIO.Game.Skill.DetachedSoul"
        });
        
        models.Add(new SkillModel(new ID("Grenadier.ColdSteel", ModelType))
        {
            SkillName = "skill.coldsteel.name",
            Description = "skill.coldsteel.desc",
            ActiveDescription = "skill.coldsteel.activedesc",
            PassiveDescription = "skill.coldsteel.passivedesc",
            Cooldown = 15.0f,
            Duration = 5.0f,
            Tier = 1,
            Type = SkillModel.SkillType.COMBINED,
            FactoryDescriptor = "GALTARIO.Game.Skill.ColdSteel"
        });
        
        models.Add(new SkillModel(new ID("Grenadier.Callous", ModelType))
        {
            SkillName = "skill.callous.name",
            Description = "skill.callous.desc",
            ActiveDescription = "skill.callous.activedesc",
            PassiveDescription = "skill.callous.passivedesc",
            Cooldown = 20.0f,
            Duration = 4.0f,
            Tier = 10,
            FactoryDescriptor = "GALTARIO.Game.Skill.Callous"
        });
        
        models.Add(new SkillModel(new ID("MercDoe.Professional", ModelType))
        {
            SkillName = "skill.professional.name",
            Description = "skill.professional.desc",
            ActiveDescription = "skill.professional.activedesc",
            PassiveDescription = "skill.professional.passivedesc",
            Cooldown = 15.0f,
            Duration = 6.0f,
            Tier = 1,
            Type = SkillModel.SkillType.COMBINED,
            FactoryDescriptor = "GALTARIO.Game.Skill.Professional"
        });

		// A FactoryDescriptor of "not.implemented.yet" names no handler type, unlike the
		// "GALTARIO.Game.Skill.*" entries. Any code that builds handlers from this string has to
		// cope with such entries.
		models.Add(new SkillModel(new ID("MercDoe.Spiteful", ModelType))
		{
		    SkillName = "Spiteful",
		    Description = "Put them down with ever increasing accuracy born from spite",
		    ActiveDescription = "No effect",
		    PassiveDescription = "Every shot that hits increases the next shot's damage by 2% for he next 6 sec",
		    Cooldown = 20.0f,
		    Duration = 6.0f,
		    Tier = 10,
		    FactoryDescriptor = "not.implemented.yet"
		});
        
        // Focus sets no Tier, and neither do Overpower, SuperSonic, MarkTarget, TargetLock,
        // AiBoost, IMachine and Vengeance, so all of them keep SkillModel's default tier.
        models.Add(new SkillModel(new ID("KI.Hes.Focus", ModelType))
        {
            SkillName = "skill.focus.name",
            Description = "skill.focus.desc",
            ActiveDescription = "skill.focus.activedesc",
            PassiveDescription = "skill.focus.passivedesc",
            Cooldown = 15.0f,
            Duration = 6.0f,
            Type = SkillModel.SkillType.COMBINED,
            FactoryDescriptor = "GALTARIO.Game.Skill.Focus"
        });
        
        models.Add(new SkillModel(new ID("KI.Hes.Sprint", ModelType))
        {
            SkillName = "skill.sprint.name",
            Description = "skill.sprint.desc",
            ActiveDescription = "skill.sprint.activedesc",
            PassiveDescription = "skill.sprint.passivedesc",
            Cooldown = 15.0f,
            Duration = 10.0f,
            Tier = 1,
            FactoryDescriptor = "GALTARIO.Game.Skill.Sprint"
        });

		// IMachine is PASSIVE and sets neither Cooldown nor Duration, so both keep their defaults;
		// it is the only skill that the FR.ShellTech suit lists in SuitModelLoader.
		models.Add(new SkillModel(new ID("FR.ShellTech.IMachine", ModelType))
		{
		    SkillName = "skill.imachine.name",
		    Description = "skill.imachine.desc",
		    ActiveDescription = "skill.imachine.activedesc",
		    PassiveDescription = "skill.imachine.passivedesc",
		    Type = SkillModel.SkillType.PASSIVE,
		    FactoryDescriptor = "GALTARIO.Game.Skill.IMachine"
		});

	    // Rise shares the not.implemented.yet descriptor with Spiteful and Vengeance; its text
	    // promises 3 seconds, matching Duration = 3.0f.
	    models.Add(new SkillModel(new ID("FR.ShellTech.Rise", ModelType))
	    {
	        SkillName = "Rise",
	        Description = "Activate reverse kinematic energy collection, and heal all force applied to you for a short time",
	        ActiveDescription = "Regenerates double the amount of damage taken as health for the next 3 second",
	        PassiveDescription = "No effect",
	        Cooldown = 20.0f,
	        Duration = 3.0f,
	        Tier = 1,
	        FactoryDescriptor = "not.implemented.yet"
	    });
        
        models.Add(new SkillModel(new ID("OCN.SliverSkin.Overpower", ModelType))
        {
            SkillName = "skill.overpower.name",
            Description = "skill.overpower.desc",
            ActiveDescription = "skill.overpower.activedesc",
            PassiveDescription = "skill.overpower.passivedesc",
            Cooldown = 20.0f,
            Duration = 6.0f,
            Type = SkillModel.SkillType.COMBINED,
            FactoryDescriptor = "GALTARIO.Game.Skill.Overpower"
        });
        
        models.Add(new SkillModel(new ID("OCN.SliverSkin.Vector", ModelType))
        {
            SkillName = "skill.vector.name",
            Description = "skill.vector.desc",
            ActiveDescription = "skill.vector.activedesc",
            PassiveDescription = "skill.vector.passivedesc",
            Cooldown = 15.0f,
            Duration = 8.0f,
            Tier = 1,
            FactoryDescriptor = "GALTARIO.Game.Skill.Vector"
        });

	    // Vengeance, like IMachine, is PASSIVE and sets no Cooldown or Duration; the 50-point and
	    // percentage figures exist only in PassiveDescription, and no field here carries them.
	    models.Add(new SkillModel(new ID("AMI.SynCar.Vengeance", ModelType))
      {
          SkillName = "Vengeance",
          Description = "Rain down vengeance on those who would seek to destroy you ",
          ActiveDescription = "No effect",
          PassiveDescription = "Increases accuracy by 5% and critical hit chance by 1% for every 50 points of damage taken",
          Type = SkillModel.SkillType.PASSIVE,
          FactoryDescriptor = "not.implemented.yet"
	    });
        
        models.Add(new SkillModel(new ID("AMI.SynCar.DekickSystems", ModelType))
        {
            SkillName = "skill.dekick.name",
            Description = "skill.dekick.desc",
            ActiveDescription = "skill.dekick.activedesc",
            PassiveDescription = "skill.dekick.passivedesc",
            Cooldown = 20.0f,
            Duration = 5.0f,
            Tier = 1,
            FactoryDescriptor = "GALTARIO.Game.Skill.Dekick"
        });
        
        models.Add(new SkillModel(new ID("OCN.iBall.SuperSonic", ModelType))
        {
            SkillName = "skill.supersonic.name",
            Description = "skill.supersonic.desc",
            ActiveDescription = "skill.supersonic.activedesc",
            PassiveDescription = "skill.supersonic.passivedesc",
            Cooldown = 15.0f,
            Duration = 6.0f,
            Type = SkillModel.SkillType.COMBINED,
            FactoryDescriptor = "GALTARIO.Game.Skill.SuperSonic"
        });
        
        models.Add(new SkillModel(new ID("OCN.iBall.Ambush", ModelType))
        {
            SkillName = "skill.ambush.name",
            Description = "skill.ambush.desc",
            ActiveDescription = "skill.ambush.activedesc",
            PassiveDescription = "skill.ambush.passivedesc",
            Cooldown = 15.0f,
            Duration = 2.0f,
            Tier = 1,
            FactoryDescriptor = "GALTARIO.Game.Skill.Ambush"
        });
        
        models.Add(new SkillModel(new ID("FR.SentryMk1.MarkTarget", ModelType))
        {
            SkillName = "skill.marktarget.name",
            Description = "skill.marktarget.desc",
            ActiveDescription = "skill.marktarget.activedesc",
            PassiveDescription = "skill.marktarget.passivedesc",
            Cooldown = 15.0f,
            Duration = 8.0f,
            Type = SkillModel.SkillType.COMBINED,
            FactoryDescriptor = "GALTARIO.Game.Skill.MarkTarget"
        });
        
        // BackupClips sets a Cooldown of 25 but no Duration, so its duration is SkillModel's
        // default.
        models.Add(new SkillModel(new ID("FR.SentryMk1.BackupClips", ModelType))
        {
            SkillName = "skill.backupclips.name",
            Description = "skill.backupclips.desc",
            ActiveDescription = "skill.backupclips.activedesc",
            PassiveDescription = "skill.backupclips.passivedesc",
            Cooldown = 25.0f,
            Tier = 1,
            FactoryDescriptor = "GALTARIO.Game.Skill.BackupClips"
        });
        
        models.Add(new SkillModel(new ID("AMI.SeaClaw.TargetLock", ModelType))
        {
            SkillName = "skill.targetlock.name",
            Description = "skill.targetlock.desc",
            ActiveDescription = "skill.targetlock.activedesc",
            PassiveDescription = "skill.targetlock.passivedesc",
            Cooldown = 15.0f,
            Duration = 8.0f,
            Type = SkillModel.SkillType.COMBINED,
            FactoryDescriptor = "GALTARIO.Game.Skill.TargetLock"
        });
        
        models.Add(new SkillModel(new ID("AMI.SeaClaw.Agile", ModelType))
        {
            SkillName = "skill.agile.name",
            Description = "skill.agile.desc",
            ActiveDescription = "skill.agile.activedesc",
            PassiveDescription = "skill.agile.passivedesc",
            Cooldown = 20.0f,
            Duration = 5.0f,
            Tier = 1,
            FactoryDescriptor = "GALTARIO.Game.Skill.Agile"
        });
        
        models.Add(new SkillModel(new ID("KI.Kv1n.AiBoost", ModelType))
        {
            SkillName = "skill.aiboost.name",
            Description = "skill.aiboost.desc",
            ActiveDescription = "skill.aiboost.activedesc",
            PassiveDescription = "skill.aiboost.passivedesc",
            Cooldown = 15.0f,
            Duration = 6.0f,
            Type = SkillModel.SkillType.COMBINED,
            FactoryDescriptor = "GALTARIO.Game.Skill.AiBoost"
        });
        
        models.Add(new SkillModel(new ID("KI.Kv1n.ToughMonstrosity", ModelType))
        {
            SkillName = "skill.toughmonstrosity.name",
            Description = "skill.toughmonstrosity.desc",
            ActiveDescription = "skill.toughmonstrosity.activedesc",
            PassiveDescription = "skill.toughmonstrosity.passivedesc",
            Cooldown = 30.0f,
            Duration = 10.0f,
            Tier = 1,
            FactoryDescriptor = "GALTARIO.Game.Skill.ToughMonstrosity"
        });

	    // The null check lets callers pass no callback without a NullReferenceException; in that
	    // case the models built above are simply dropped.
	    if (onModelsLoaded != null)
	    {
	        onModelsLoaded(models);
	    }
	}

}
}

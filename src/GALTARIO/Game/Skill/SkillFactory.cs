/*
 * Builds the concrete skill for a SkillModel by comparing its FactoryDescriptor string with the
 * full type name of each known skill class, then constructing the matching class with the same
 * three arguments. A descriptor that matches nothing, including a null one, yields a plain
 * DefaultSkill and a warning log instead of null, so callers always receive an object. Several
 * skill constructors change the skill manager's multipliers immediately, so each call can alter
 * shared stats before the skill is ever activated.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;
using GALTARIO.Game.Skill;
using GALTARIO.Util;

namespace GALTARIO.Game.Skill {
public static class SkillFactory {
    private static Logger logger = LogManager.GetCurrentClassLogger();

    public static AbstractSkill CreateSkill(SkillManager skillManager, SkillModel skillModel, 
                                            SkillProgressEvents skillProgressEvents) {
        // The log arguments are evaluated before the call, so a null skillManager or skillModel
        // throws here, before any matching takes place.
        logger.Log("CreateSkill skillManager={0} skillModel={1} FactoryDescriptor={2}",
                   skillManager.gameObject.name, skillModel.Id, skillModel.FactoryDescriptor);
        AbstractSkill result = null;
        // The == comparisons are exact, case-sensitive ordinal string equality against
        // namespace-qualified names, for example "GALTARIO.Game.Skill.Sprint" for Sprint. Renaming
        // a skill class or moving it to another namespace changes the string it needs.
        string serializationProp = skillModel.FactoryDescriptor;
        if (serializationProp == typeof(Agile).FullName) {
            result = new Agile(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(AiBoost).FullName) {
            result = new AiBoost(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(Ambush).FullName) {
            result = new Ambush(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(BackupClips).FullName) {
            result = new BackupClips(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(Callous).FullName) {
            result = new Callous(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(ColdSteel).FullName) {
            result = new ColdSteel(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(Dekick).FullName) {
            result = new Dekick(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(DetachedSoul).FullName) {
            result = new DetachedSoul(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(Focus).FullName) {
            result = new Focus(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(IMachine).FullName) {
            result = new IMachine(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(MarkTarget).FullName) {
            result = new MarkTarget(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(Overpower).FullName) {
            result = new Overpower(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(Paranoia).FullName) {
            result = new Paranoia(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(Professional).FullName) {
            result = new Professional(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(WhistlingDeath).FullName) {
            result = new WhistlingDeath(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(Sprint).FullName) {
            result = new Sprint(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(SuperSonic).FullName) {
            result = new SuperSonic(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(Vector).FullName) {
            result = new Vector(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(TargetLock).FullName) {
            result = new TargetLock(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(ToughMonstrosity).FullName) {
            result = new ToughMonstrosity(skillManager, skillModel, skillProgressEvents);
        } else if (serializationProp == typeof(Hope).FullName) {
            result = new Hope(skillManager, skillModel, skillProgressEvents);
        }

        // result is still null only when no branch matched the descriptor.
        if (result != null) {
            logger.Log("Created skill={0}", result);
        } else {
            // DefaultSkill, the base of the skill classes shown here, is used directly, so this
            // file adds no effects to it.
            result = new DefaultSkill(skillManager, skillModel, skillProgressEvents);
            logger.LogWarning("Created NOP skill={0}", result);
        }

        return result;
    }
}
}

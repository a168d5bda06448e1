/*
 * Adds 0.02 to HealthRegenMultiplier once at construction and, while the skill is active, adds
 * 0.30 to DamageInputMultiplier, which the matching stop subtracts.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;
using GALTARIO.Game.Skill;

namespace GALTARIO.Game.Skill {
public class ToughMonstrosity : DefaultSkill {
    private const float activeBuffDamageInput = 0.30f; // 30%;

    private const float passiveBuffHealthRegen = 0.02f; // 2%;

    public ToughMonstrosity(SkillManager skillManager, SkillModel skillModel, 
                            SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
        // The regen bonus is a side effect of the constructor, so it applies as soon as the skill
        // is built, and stopEffects does not touch it.
        sKillState = SKillState.Partial;
        skillManager.HealthRegenMultiplier += passiveBuffHealthRegen;
    }

    public override void startEffects() {
        appplyEffects(1f, activeBuffDamageInput);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f, activeBuffDamageInput);
        base.stopEffects();
    }

    private void appplyEffects(float direction, float damageInput) {
        skillManager.DamageInputMultiplier += direction * damageInput;
    }
}
}

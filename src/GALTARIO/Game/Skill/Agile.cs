/*
 * Adds 0.50 to the skill manager's shared DamageInputMultiplier while the skill is active and
 * subtracts it again when effects stop, each time before the base start or stop logic runs.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class Agile : DefaultSkill {
    private const float activeBuffDamageInput = 0.50f;

    public Agile(SkillManager skillManager, SkillModel skillModel, 
                 SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
    }

    public override void startEffects() {
        appplyEffects(1f, activeBuffDamageInput);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f, activeBuffDamageInput);
        base.stopEffects();
    }

    /// <summary>
    /// direction is +1 to add and -1 to remove, so the value goes from 1.0 to 1.5 and back.
    /// </summary>
    private void appplyEffects(float direction, float damageInput) {
        skillManager.DamageInputMultiplier += direction * damageInput;
    }
}
}

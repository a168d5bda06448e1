/*
 * Adds 0.2 to the skill manager's shared DamageInputMultiplier while the skill is active and
 * subtracts it again on stop, each before the base start or stop logic.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class DetachedSoul : DefaultSkill {
    private const float activeBuffDamageInput = 0.2f; // 20%;

    public DetachedSoul(SkillManager skillManager, SkillModel skillModel, 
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
    /// The +1/-1 direction keeps start and stop symmetric: 1.0 goes to 1.2 and back.
    /// </summary>
    private void appplyEffects(float direction, float damageInput) {
        skillManager.DamageInputMultiplier += direction * damageInput;
    }
}
}

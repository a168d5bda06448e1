/*
 * Adds 1.00 only to the skill manager's ForwardSpeedMultiplier while the skill is active, leaving
 * the backward, strafe and sprint multipliers untouched, and subtracts it on stop.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class SuperSonic : DefaultSkill {
    private const float activeBuffForwardSpeed = 1.00f;

    public SuperSonic(SkillManager skillManager, SkillModel skillModel, 
                      SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
    }

    public override void startEffects() {
        appplyEffects(1f, activeBuffForwardSpeed);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f, activeBuffForwardSpeed);
        base.stopEffects();
    }

    /// <summary>
    /// The signed step keeps start and stop symmetric, for example 1.0 to 2.0 and back.
    /// </summary>
    private void appplyEffects(float direction, float forwardSpeed) {
        skillManager.ForwardSpeedMultiplier += direction * forwardSpeed;
    }
}
}

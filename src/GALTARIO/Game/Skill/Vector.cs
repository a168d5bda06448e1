/*
 * Adds 0.5 only to the backward and strafe speed multipliers while the skill is active, leaving
 * forward and sprint alone, and subtracts both on stop.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class Vector : DefaultSkill {
    private const float activeBuffSpeed = 0.5f; // 50%

    public Vector(SkillManager skillManager, SkillModel skillModel, 
                  SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
    }

    public override void startEffects() {
        appplyEffects(1f, activeBuffSpeed);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f, activeBuffSpeed);
        base.stopEffects();
    }

    /// <summary>
    /// For example, strafe goes from 1.0 to 1.5 on start and returns to 1.0 on stop.
    /// </summary>
    private void appplyEffects(float direction, float speed) {
        skillManager.BackwardSpeedMultiplier += direction * speed;
        skillManager.StrafeSpeedMultiplier += direction * speed;
    }
}
}

/*
 * Adds 0.05 to all four movement multipliers (forward, backward, strafe, sprint) once at
 * construction and a further 0.25 while the skill is active, which its stop subtracts again.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class Sprint : DefaultSkill {
    private const float activeBuffSpeed = 0.25f; // 25%
    private const float passiveBuffSpeed = 0.05f; // 5%

    public Sprint(SkillManager skillManager, SkillModel skillModel, 
                  SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
        // This passive part is applied once here and stopEffects does not reverse it. For example,
        // forward speed goes from 1.0 to 1.05 when built, 1.30 while active, and 1.05 after stop.
        appplyEffects(1f, passiveBuffSpeed);
    }

    public override void startEffects() {
        appplyEffects(1f, activeBuffSpeed);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f, activeBuffSpeed);
        base.stopEffects();
    }

    private void appplyEffects(float direction, float amountSpeed) {
        skillManager.ForwardSpeedMultiplier += direction * amountSpeed;
        skillManager.BackwardSpeedMultiplier += direction * amountSpeed;
        skillManager.StrafeSpeedMultiplier += direction * amountSpeed;
        skillManager.SprintSpeedMultiplier += direction * amountSpeed;
    }
}
}

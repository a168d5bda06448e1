/*
 * Adds 0.11 to ForwardSpeedMultiplier and 0.05 to DamageOutputMultiplier while the skill is
 * active, and subtracts both when it stops. The manager's values are shared with every other
 * skill, so the changes are additive deltas and not assignments, and a matched start and stop
 * leaves them where they were.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class AiBoost : DefaultSkill {
    private const float activeBuffForwardSpeed = 0.11f;
    private const float activeBuffDamageOutput = 0.05f; // 5%

    public AiBoost(SkillManager skillManager, SkillModel skillModel, 
                   SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
    }

    public override void startEffects() {
        appplyEffects(1f, activeBuffForwardSpeed, activeBuffDamageOutput);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f, activeBuffForwardSpeed, activeBuffDamageOutput);
        base.stopEffects();
    }

    private void appplyEffects(float direction, float forwardSpeed, float damageOutput) {
        skillManager.ForwardSpeedMultiplier += direction * forwardSpeed;       
        skillManager.DamageOutputMultiplier += direction * damageOutput;       
    }
}
}

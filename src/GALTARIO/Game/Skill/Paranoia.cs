/*
 * Lowers ClipReloadTimeMultiplier by 0.05 at construction. While the skill is active, it adds 0.15
 * to all four movement multipliers (forward, backward, strafe, sprint) plus 0.05 to
 * CritHitDamageIncrement, and the matching stop removes all of them.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class Paranoia : DefaultSkill {
    private const float activeBuffSpeed = 0.15f;            // 15%
    private const float activeBuffCritHitDamage = 0.05f;    // 5%
    
    private const float passiveBuffClipReloadTime = -0.05f; // -5%

    public Paranoia(SkillManager skillManager, SkillModel skillModel, 
                    SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
        // The negative delta lowers the multiplier, for example from 1.0 to 0.95; it is applied
        // once and stopEffects does not reverse it.
        skillManager.ClipReloadTimeMultiplier += passiveBuffClipReloadTime;
    }

    public override void startEffects() {
        appplyEffects(1f, activeBuffSpeed, activeBuffCritHitDamage);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f, activeBuffSpeed, activeBuffCritHitDamage);
        base.stopEffects();
    }

    private void appplyEffects(float direction, float speed, float critHitDamage) {
        skillManager.ForwardSpeedMultiplier += direction * speed;
        skillManager.BackwardSpeedMultiplier += direction * speed;
        skillManager.StrafeSpeedMultiplier += direction * speed;
        skillManager.SprintSpeedMultiplier += direction * speed;
        skillManager.CritHitDamageIncrement += direction * critHitDamage;
    }
}
}

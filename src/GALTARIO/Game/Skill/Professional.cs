/*
 * Shifts nine skill manager fields by small amounts: speed, damage input, accuracy, crit chance,
 * crit damage, and a -0.1 change to reload time. The constructor applies them once and each
 * activation applies them again, while stopEffects subtracts only one copy.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class Professional : DefaultSkill {
    private const float passiveBuffSpeed = 0.03f;
    private const float passiveBuffDamageInput = 0.03f;
    private const float passiveBuffAccuracy = 0.03f;
    private const float passiveBuffCritHitChance = 0.01f;
    private const float passiveBuffCritHitDamage = 0.02f;
    private const float passiveBuffClipReloadTime = -0.1f;

    public Professional(SkillManager skillManager, SkillModel skillModel, 
                        SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
        // This call is separate from the one in startEffects, so the constructor's copy remains
        // after a start and stop pair. For example, ForwardSpeedMultiplier goes from 1.0 to 1.03
        // after construction, 1.06 while active, and back to 1.03 after stop.
        appplyEffects(1f);
    }

    public override void startEffects() {
        appplyEffects(1f);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f);
        base.stopEffects();
    }

    /// <summary>
    /// One sign flips every field, so adding and removing stay exact mirrors.
    /// </summary>
    private void appplyEffects(float direction) {
        skillManager.ForwardSpeedMultiplier += direction * passiveBuffSpeed;
        skillManager.BackwardSpeedMultiplier += direction * passiveBuffSpeed;
        skillManager.StrafeSpeedMultiplier += direction * passiveBuffSpeed;
        skillManager.SprintSpeedMultiplier += direction * passiveBuffSpeed;
        skillManager.DamageInputMultiplier += direction * passiveBuffDamageInput;
        skillManager.AccuracyMultiplier += direction * passiveBuffAccuracy;
        skillManager.CritHitChanceIncrement += direction * passiveBuffCritHitChance;
        skillManager.CritHitDamageIncrement += direction * passiveBuffCritHitDamage;
        skillManager.ClipReloadTimeMultiplier += direction * passiveBuffClipReloadTime;
    }
}
}

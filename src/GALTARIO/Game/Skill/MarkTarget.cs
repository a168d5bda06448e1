/*
 * Adds 0.08 to the skill manager's AccuracyMultiplier and 0.08 to its DamageOutputMultiplier while
 * the skill is active, and subtracts both on stop, in each case before the base start or stop
 * logic.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class MarkTarget : DefaultSkill {
    private const float activeBuffAccuracy = 0.08f; // 8%
    private const float activeBuffDamage = 0.08f;   // 8%

    public MarkTarget(SkillManager skillManager, SkillModel skillModel, 
                      SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
    }

    public override void startEffects() {
        appplyEffects(1f, activeBuffAccuracy, activeBuffDamage);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f, activeBuffAccuracy, activeBuffDamage);
        base.stopEffects();
    }

    /// <summary>
    /// Both values move by the same signed step, for example 1.0 to 1.08 on start and back to 1.0
    /// on stop.
    /// </summary>
    private void appplyEffects(float direction, float accuracy, float damageOutput) {
        skillManager.AccuracyMultiplier += direction * accuracy;
        skillManager.DamageOutputMultiplier += direction * damageOutput;
    }
}
}

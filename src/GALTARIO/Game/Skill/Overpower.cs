/*
 * Adds a passive 0.03 to CritHitChanceIncrement at construction. Each activation adds 0.20 to
 * AccuracyMultiplier and 0.10 to DamageOutputMultiplier, which its stop subtracts again.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class Overpower : DefaultSkill {
    private const float activeBuffAccuracy = 0.20f;        // 20%
    private const float activeBuffDamage = 0.10f;          // 10%

    private const float passiveBuffCritHitChance = 0.03f;  // 3%

    public Overpower(SkillManager skillManager, SkillModel skillModel, 
                     SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
        // The crit bonus is added once, when the skill is built, and neither startEffects nor
        // stopEffects touches it.
        skillManager.CritHitChanceIncrement += passiveBuffCritHitChance;
    }

    public override void startEffects() {
        appplyEffects(1f, activeBuffAccuracy, activeBuffDamage);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f, activeBuffAccuracy, activeBuffDamage);
        base.stopEffects();
    }

    private void appplyEffects(float direction, float accuracy, float damageOutput) {
        skillManager.AccuracyMultiplier += direction * accuracy;
        skillManager.DamageOutputMultiplier += direction * damageOutput;
    }
}
}

/*
 * Adds 1.00 to the skill manager's shared DamageOutputMultiplier while the skill is active, for
 * example taking it from 1.0 to 2.0, and subtracts the same 1.00 on stop, each before the base
 * start or stop logic.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class Ambush : DefaultSkill {
    private const float activeBuffDamageOutput = 1.00f;

    public Ambush(SkillManager skillManager, SkillModel skillModel, 
                  SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
    }

    public override void startEffects() {
        appplyEffects(1f, activeBuffDamageOutput);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f, activeBuffDamageOutput);
        base.stopEffects();
    }

    private void appplyEffects(float direction, float damageOutput) {
        skillManager.DamageOutputMultiplier += direction * damageOutput;
    }
}
}

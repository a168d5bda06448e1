/*
 * Adds 1.00 to the skill manager's CritHitChanceIncrement while the skill is active and subtracts
 * the same amount on stop, each before the base start or stop logic, so a matched pair nets zero.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class Callous : DefaultSkill {
    private const float activeBuffCritHitChance = 1.00f;

    public Callous(SkillManager skillManager, SkillModel skillModel, 
                   SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
    }

    public override void startEffects() {
        appplyEffects(1f, activeBuffCritHitChance);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f, activeBuffCritHitChance);
        base.stopEffects();
    }

    private void appplyEffects(float direction, float critHitChance) {
        skillManager.CritHitChanceIncrement += direction * critHitChance;
    }
}
}

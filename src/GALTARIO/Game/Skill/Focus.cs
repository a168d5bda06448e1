/*
 * Adds 0.02 to DamageInputMultiplier once at construction and, while the skill is active, adds
 * 0.15 to AccuracyMultiplier, which its stop removes again.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class Focus : DefaultSkill {
    private const float activeBuffAccuracy = 0.15f;
    
    private const float passiveBuffDamageInput = 0.02f; // 2%;

    public Focus(SkillManager skillManager, SkillModel skillModel, 
                 SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
        // The passive part is applied here and not in startEffects, so it holds whether or not the
        // skill is ever activated; stopEffects does not reverse it.
        sKillState = SKillState.Partial;
        skillManager.DamageInputMultiplier += passiveBuffDamageInput;
    }

    public override void startEffects() {
        appplyEffects(1f, activeBuffAccuracy);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f, activeBuffAccuracy);
        base.stopEffects();
    }

    private void appplyEffects(float direction, float accuracy) {
        skillManager.AccuracyMultiplier += direction * accuracy;
    }
}
}

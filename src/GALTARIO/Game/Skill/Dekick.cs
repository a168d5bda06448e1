/*
 * Adds the negative constant -0.50 to the manager's AccuracyDropMultiplier while the skill is
 * active, which lowers it, and adds 0.50 back on stop.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class Dekick : DefaultSkill {
    private const float activeBuffAccuracyDrop = -0.50f;

    public Dekick(SkillManager skillManager, SkillModel skillModel, 
                  SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
    }

    public override void startEffects() {
        appplyEffects(1f, activeBuffAccuracyDrop);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f, activeBuffAccuracyDrop);
        base.stopEffects();
    }

    /// <summary>
    /// With direction -1 the product is +0.50, so stopping restores the value, for example 1.0 to
    /// 0.5 and back to 1.0.
    /// </summary>
    private void appplyEffects(float direction, float accuracyDrop) {
        skillManager.AccuracyDropMultiplier += direction * accuracyDrop;
    }
}
}

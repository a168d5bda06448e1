/*
 * Applies passive bonuses only: the constructor adds 0.05 to both AccuracyMultiplier and
 * DamageOutputMultiplier of the skill manager, and the class overrides neither startEffects nor
 * stopEffects.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class IMachine : DefaultSkill {
    private const float passiveBuffAccuracy = 0.05f;  // 5%
    private const float passiveBuffDamageOutput = 0.05f;  // 5%

    public IMachine(SkillManager skillManager, SkillModel skillModel, 
                    SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
        sKillState = SKillState.NotImplemented;
        // Added once for each constructed instance.
        skillManager.AccuracyMultiplier += passiveBuffAccuracy;
        skillManager.DamageOutputMultiplier += passiveBuffDamageOutput;
    }
}
}

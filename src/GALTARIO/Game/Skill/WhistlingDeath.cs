/*
 * Adds 0.03 to CritHitChanceIncrement and 0.06 to CritHitDamageIncrement on the skill manager
 * while the skill is active, and subtracts both on stop. Its constructor only sets sKillState and
 * changes no stat.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class WhistlingDeath : DefaultSkill {

    private const float activeBuffCritHitChance = 0.03f; // 3%
    private const float activeBuffCritHitDamage = 0.06f; // 6%

    public WhistlingDeath(SkillManager skillManager, SkillModel skillModel, 
                          SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
        sKillState = SKillState.Partial;
    }

    public override void startEffects() {
        appplyEffects(1f, activeBuffCritHitChance, activeBuffCritHitDamage);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f, activeBuffCritHitChance, activeBuffCritHitDamage);
        base.stopEffects();
    }

    /// <summary>
    /// Both increments move by the same signed direction, so a start and stop pair leaves them
    /// unchanged.
    /// </summary>
    private void appplyEffects(float direction, float critHitChance, float critHitDamage) {
        skillManager.CritHitChanceIncrement += direction * critHitChance;
        skillManager.CritHitDamageIncrement += direction * critHitDamage;
    }
}
}

/*
 * Combines a permanent part and an active part. The constructor adds 0.04 to the manager's
 * HealthRegenMultiplier once, and each activation adds 0.05 to both DamageOutputMultiplier and
 * AccuracyMultiplier until the matching stop subtracts them.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill {
public class ColdSteel : DefaultSkill {
    private const float activeBuffDamage = 0.05f;   // 5%;
    private const float activeBuffAccuracy = 0.05f; // 5%;
    
    private const float passiveBuffHealthRegen = 0.04f; // 4%;

    public ColdSteel(SkillManager skillManager, SkillModel skillModel, 
                     SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
        // The regen bonus is applied at construction, so it takes effect as soon as SkillFactory
        // builds the skill; neither override in this class takes it back.
        sKillState = SKillState.Partial;
        skillManager.HealthRegenMultiplier += passiveBuffHealthRegen;
    }

    public override void startEffects() {
        appplyEffects(1f, activeBuffDamage, activeBuffAccuracy);
        base.startEffects();
    }

    public override void stopEffects() {
        appplyEffects(-1f, activeBuffDamage, activeBuffAccuracy);
        base.stopEffects();
    }

    private void appplyEffects(float direction, float damageOutput, float accuracy) {
        skillManager.DamageOutputMultiplier += direction * damageOutput;
        skillManager.AccuracyMultiplier += direction * accuracy;
    }
}
}

/*
 * Raises the skill manager's AccuracyMultiplier by a fixed amount when effects start, and lowers
 * it by the same amount when they stop.
 */
using GALTARIO.Game.Model;

namespace GALTARIO.Game.Skill
{
    public class TargetLock : DefaultSkill
    {
        /// <summary>
        /// Added to the multiplier, not multiplied into it, so a multiplier of 1.0 becomes 1.2.
        /// </summary>
        const float activeBuffAccuracy = 0.2f;

        public TargetLock(SkillManager skillManager, SkillModel skillModel, SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents)
        {

        }

        public override void startEffects()
        {
            appplyEffects(1f, activeBuffAccuracy);
            base.startEffects();
        }

        public override void stopEffects()
        {
            appplyEffects(-1f, activeBuffAccuracy);
            base.stopEffects();
        }

        /// <summary>
        /// A direction of +1 adds the bonus and -1 removes it, so the prior value comes back only
        /// if each start is matched by exactly one stop.
        /// </summary>
        private void appplyEffects(float direction, float accuracy)
        {
            skillManager.AccuracyMultiplier += direction * accuracy;
        }
    }
}

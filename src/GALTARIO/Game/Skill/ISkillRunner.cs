/*
 * Declares the contract a skill runner fulfils: a skill is bound through setSkill, effects and
 * passives are started and stopped, and cooldown, effect and elapsed timers are driven from
 * outside.
 */
using UnityEngine;

using GALTARIO.Common.Model;

namespace GALTARIO.Game.Skill
{
    /// <summary>
    /// Skill runner internal interface.
    /// </summary>
    public interface ISkillRunner {
        bool isOnCooldown {get;}
        bool isOnEffects {get;}
        void reset();
        void setSkill(ISkillManager skillManager, IModel skillModel, SkillProgressEvents skillProgressEvents);
        void startEffects();
        void startPassives();
        void stopCooldown();
        void stopEffects();
        void stopPassives();
        void updateCooldownTimer(float remainingTime);
        void updateEffectTimer(float remainingTime);
        void updateTimer(float elapsedTime);
    }
}

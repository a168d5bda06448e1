/*
 * Runs one skill's lifetime as two countdowns: SkillRunner wraps an AbstractSkill built by
 * SkillFactory and passes start, timer and stop calls on to it. setSkill must come first to create
 * the skill. startEffects then loads the duration and cooldown from the skill's model, and
 * updateTimer is fed each frame's elapsed time. The effect timer runs down first, then the
 * cooldown, and stopCooldown ends the run by clearing isRunning.
 */
using System;
using UnityEngine;

namespace GALTARIO.Game.Skill
{
    [Serializable]
    public class SkillRunner
    {
        private static GALTARIO.Util.Logger logger = GALTARIO.Util.LogManager.GetCurrentClassLogger();

        public readonly SkillManager skillManager;
        /// <summary>
        /// String form of the model ID, kept only for log messages.
        /// </summary>
        public string _skillModel;
        public AbstractSkill skillImpl;
        public Common.Model.ID skillModelId;
        public float skillTimer; // Skill Active Time
        public float cooldownTimer;
        /// <summary>
        /// inUse is set by setSkill and cleared by reset; isRunning lasts from startEffects until
        /// stopCooldown and covers both the effect and cooldown phases.
        /// </summary>
        public bool inUse;
        public bool isRunning;

        /// <summary>
        /// Remainders below this are snapped to exactly zero so the == 0 checks fire. Overshoot
        /// lands here too: 0.01 left minus a 0.016 frame gives -0.006, which becomes 0 and stops
        /// the effects.
        /// </summary>
        private const float timerLimit = 0.001f;

        public SkillRunner(SkillManager skillManager)
        {
            this.skillManager = skillManager;
        }

        /// <summary>
        /// Because of the else-if, the cooldown does not drop while the effect timer is above zero.
        /// A skill with Duration 2 and Cooldown 5 stays running for about 7 seconds.
        /// </summary>
        public void updateTimer(float elapsedTime)
        {
            if (isRunning)
            {
                // Skill Timer
                if (skillTimer > 0.0f)
                {
                    skillTimer -= elapsedTime;
                    if (skillTimer < timerLimit)
                    {
                        skillTimer = 0.0f;
                    }
                    if (skillTimer == 0.0f)
                    {
                        stopEffects();
                    }
                    else
                    {
                        updateEffectTimer(skillTimer);
                    }

                    // Cooldown Timer
                }
                else if (cooldownTimer > 0.0f)
                {
                    cooldownTimer -= elapsedTime;
                    if (cooldownTimer < timerLimit)
                    {
                        cooldownTimer = 0.0f;
                    }
                    if (cooldownTimer == 0.0f)
                    {
                        stopCooldown();
                    }
                    else
                    {
                        updateCooldownTimer(cooldownTimer);
                    }
                }
            }
        }

        public void setSkill(SkillManager skillManager, GALTARIO.Game.Model.SkillModel skillModel, SkillProgressEvents skillProgressEvents)
        {
            this.inUse = true;
            // A freshly set skill is not running until startEffects is called.
            this.isRunning = false;
            this._skillModel = skillModel.Id.ToString();
            this.skillModelId = skillModel.Id;
            this.skillImpl = SkillFactory.CreateSkill(skillManager, skillModel, skillProgressEvents);
        }

        public void startEffects()
        {
            if (!isRunning)
            {
                isRunning = true;
                skillTimer = skillImpl.skillModel.Duration;
                cooldownTimer = skillImpl.skillModel.Cooldown;

                logger.Log("startEffects {0} skillTimer={1} cooldownTimer={2}", _skillModel, skillTimer, cooldownTimer);
                skillImpl.startEffects();
                // A zero duration ends the effects at once. If the cooldown is also zero,
                // stopEffects goes on to stopCooldown, and the runner is idle again within this
                // call.
                if (skillTimer == 0)
                {
                    stopEffects();
                }
            }
            else
            {
                logger.LogWarning("startEffects {0} skillTimer={1} cooldownTimer={2} RUNNING_ALREADY", _skillModel, skillTimer, cooldownTimer);
            }
        }

        public void updateEffectTimer(float remainingTime)
        {
            if (isRunning)
            {
                skillImpl.updateEffectTimer(remainingTime);
            }
        }

        public void stopEffects()
        {
            if (isRunning)
            {
                logger.Log("stopEffects {0} skillTimer={1} cooldownTimer={2}", _skillModel, skillTimer, cooldownTimer);
                skillImpl.stopEffects();
                // With no cooldown left, updateTimer would never reach stopCooldown, so it is
                // called here to end the run.
                if (cooldownTimer == 0)
                {
                    stopCooldown();
                }
            }
            else
            {
                logger.LogWarning("stopEffects {0} skillTimer={1} cooldownTimer={2} NOT_RUNNING", _skillModel, skillTimer, cooldownTimer);
            }
        }

        public void updateCooldownTimer(float remainingTime)
        {
            if (isRunning)
            {
                skillImpl.updateCooldownTimer(remainingTime);
            }
        }

        public void stopCooldown()
        {
            if (isRunning)
            {
                // Cleared before calling the skill, so a second stopCooldown only logs a warning.
                isRunning = false;
                logger.Log("stopCooldown {0} skillTimer={1} cooldownTimer={2}", _skillModel, skillTimer, cooldownTimer);
                skillImpl.stopCooldown();
            }
            else
            {
                logger.LogWarning("stopCooldown {0} skillTimer={1} cooldownTimer={2} NOT_RUNNING", _skillModel, skillTimer, cooldownTimer);
            }
        }

        /// <summary>
        /// Leaves skillImpl and the model fields in place; setSkill overwrites them when the runner
        /// is reused.
        /// </summary>
        public void reset()
        {
            inUse = false;
            isRunning = false;
            skillTimer = 0.0f;
            cooldownTimer = 0.0f;
        }
    }

    public class SkillTester : MonoBehaviour
    {
    }
}

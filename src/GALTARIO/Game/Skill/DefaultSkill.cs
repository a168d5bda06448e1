/*
 * A skill that does nothing itself and forwards each effect and cooldown lifecycle step to the
 * matching SkillProgressEvents delegate, so that UI or other listeners can react.
 */
using UnityEngine;

using GALTARIO.Game.Model;
using GALTARIO.Common.Model;
using GALTARIO.Common.Core;

namespace GALTARIO.Game.Skill {
/// <summary>
/// If the callback set is null or a delegate is unset, the matching step does nothing, so a
/// DefaultSkill can be created without any callbacks.
/// </summary>
public class DefaultSkill : AbstractSkill {
	protected const float INCREMENT = 1f;
	protected const float DECREMENT = -1f;

	public DefaultSkill(SkillManager skillManager, SkillModel skillModel, SkillProgressEvents skillProgressEvents) : base(skillManager, skillModel, skillProgressEvents) {
	}
	
	public override void startEffects() {
		if (skillProgressEvents != null && skillProgressEvents.effectsStarted != null) {
			skillProgressEvents.effectsStarted();
		}
	}
	
	public override void updateEffectTimer(float remainingTime) {
		if (skillProgressEvents != null && skillProgressEvents.effectsRunning != null) {
			// Passes the remaining time through unchanged.
			skillProgressEvents.effectsRunning(remainingTime);
		}
	}
	
	public override void stopEffects() {
		if (skillProgressEvents != null && skillProgressEvents.effectsStopped != null) {
			skillProgressEvents.effectsStopped();
		}
	}
	
	public override void updateCooldownTimer(float remainingTime) {
		if (skillProgressEvents != null && skillProgressEvents.cooldownRunning != null) {
			skillProgressEvents.cooldownRunning(remainingTime);
		}
	}
	
	public override void stopCooldown() {
		if (skillProgressEvents != null && skillProgressEvents.cooldownStopped != null) {
			skillProgressEvents.cooldownStopped();
		}
	}
}
}

/*
 * Base for a single skill instance. It holds the manager that owns it, its model data and the
 * progress callbacks, starts in the OK state, and leaves the effect and cooldown lifecycle steps
 * to subclasses.
 */
using UnityEngine;

using GALTARIO.Game.Model;
using GALTARIO.Common.Model;
using GALTARIO.Common.Core;
using GALTARIO.Game.UI.InGame;

namespace GALTARIO.Game.Skill {
public abstract class AbstractSkill {
	/// <summary>
	/// Readable by anyone but set only by the skill itself or its subclasses.
	/// </summary>
	public SKillState sKillState { get; protected set; }

	public readonly SkillManager skillManager;
	public readonly SkillModel skillModel;
	public readonly SkillProgressEvents skillProgressEvents;
	
	public AbstractSkill(SkillManager skillManager, SkillModel skillModel, SkillProgressEvents skillProgressEvents) {
		this.skillManager = skillManager;
		this.skillModel = skillModel;
		this.skillProgressEvents = skillProgressEvents;
		sKillState = SKillState.OK;
	}

	public abstract void startEffects();
	public abstract void updateEffectTimer(float remainingTime);
	public abstract void stopEffects();
	public abstract void updateCooldownTimer(float remainingTime);
	public abstract void stopCooldown();
}
}

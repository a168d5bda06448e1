/*
 * Defines the callback set that skills use to report progress, and three Inspector-serialized
 * groups of movement, shooting and health modifiers. AbstractSkillManager exposes each modifier as
 * a property that reads and writes its group, so subclasses can change them at runtime. The
 * abstract members leave starting, stopping, adding, removing and applying skills to concrete
 * managers. resetSkills puts the shown values back to their defaults.
 */
using System;

using UnityEngine;

using GALTARIO.Game.Model;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Skill {
/// <summary>
/// Each delegate may be null. DefaultSkill checks for null before invoking.
/// </summary>
public class SkillProgressEvents {
	public Action effectsStarted;
	/// <summary>
	/// Receives the remaining effect time.
	/// </summary>
	public Action<float> effectsRunning;
	public Action effectsStopped;
	/// <summary>
	/// Receives the remaining cooldown time.
	/// </summary>
	public Action<float> cooldownRunning;
	public Action cooldownStopped;
}

[Serializable]
public class MovementProperties {
	public float ForwardSpeedMultiplier;
	public float BackwardSpeedMultiplier;
	public float StrafeSpeedMultiplier;
	public float SprintSpeedMultiplier;
	public float JumpForceMultiplier;
}

[Serializable]
public class ShootingProperties {
	public float AccuracyMultiplier;
	public float AccuracyDropMultiplier;
	public float ClipReloadTimeMultiplier;
	public float CritHitChanceIncrement;
	public float CritHitDamageIncrement;
	public float DamageOutputMultiplier;
}

[Serializable]
public class HealthProperties {
	public float DamageInputMultiplier;
	public float HealthRegenMultiplier;
	public float ConvertDamageToHealthMultiplier;
}

/// <summary>
/// The modifier values live in the three serialized groups rather than in fields of their own, so
/// the values set in the Inspector are what the properties start with.
/// </summary>
public abstract class AbstractSkillManager : MonoBehaviour, ISkillManager, ISkillProperties {
	/// <summary>
	/// The neutral value for a multiplier. Multiplying by 1 leaves the base value unchanged.
	/// </summary>
	public const float NORMAL_DEFAULT = 1f;
	
	
	[SerializeField]
	[Header("Movement properties")]
	private MovementProperties _mp;
	
	
	[SerializeField]
	[Header("Shooting properties")]
	private ShootingProperties _sp;
	
	
	[SerializeField]
	[Header("Health properties")]
	private HealthProperties _hp;


	#region Created skills
	public float ForwardSpeedMultiplier { 
		get { 
			return _mp.ForwardSpeedMultiplier; 
		} 
		set {
			_mp.ForwardSpeedMultiplier = value;
		}
	}
	
	public float BackwardSpeedMultiplier { 
		get { 
			return _mp.BackwardSpeedMultiplier; 
		}
		set {
			_mp.BackwardSpeedMultiplier = value;
		}
	}
	
	public float StrafeSpeedMultiplier { 
		get {
			return _mp.StrafeSpeedMultiplier;
		}
		set {
			_mp.StrafeSpeedMultiplier = value;
		}
	}
	
	public float SprintSpeedMultiplier { 
		get { 
			return _mp.SprintSpeedMultiplier; 
		}
		set {
			_mp.SprintSpeedMultiplier = value;
		}
	}
	
	public float JumpForceMultiplier { 
		get { 
			return _mp.JumpForceMultiplier; 
		} 
		// The setter is protected, so only managers in this hierarchy can change the jump force.
		protected set {
			_mp.JumpForceMultiplier = value;
		}
	}


	public float AccuracyMultiplier { 
		get { 
			return _sp.AccuracyMultiplier; 
		} 
		set {
			_sp.AccuracyMultiplier = value;
		}
	}
	
	public float AccuracyDropMultiplier { 
		get { 
			return _sp.AccuracyDropMultiplier; 
		} 
		set {
			_sp.AccuracyDropMultiplier = value;
		}
	}
	
	public float ClipReloadTimeMultiplier { 
		get { 
			return _sp.ClipReloadTimeMultiplier; 
		} 
		set {
			_sp.ClipReloadTimeMultiplier = value;
		}
	}

	public float CritHitChanceIncrement { 
		get { 
			return _sp.CritHitChanceIncrement; 
		} 
		set {
			_sp.CritHitChanceIncrement = value;
		}
	}
	
	public float CritHitDamageIncrement { 
		get { 
			return _sp.CritHitDamageIncrement; 
		}
		set {
			_sp.CritHitDamageIncrement = value;
		}
	}
	
	public float DamageOutputMultiplier { 
		get {
			return _sp.DamageOutputMultiplier; 
		}
		set {
			_sp.DamageOutputMultiplier = value;
		}
	}

	public float DamageInputMultiplier { 
		get { 
			return _hp.DamageInputMultiplier; 
		}
		set {
			_hp.DamageInputMultiplier = value;
			// The value is assigned before the check, so a value above 1 is already stored when
			// the UnityException is thrown. 0, which resetSkills uses, passes the check.
			if (value > 1f) throw new UnityException("DamageInputMultiplier value too large: " + value);
		}
	}

	public float HealthRegenMultiplier { 
		get { 
			return _hp.HealthRegenMultiplier;  
		}
		set {
			_hp.HealthRegenMultiplier = value;
		}
	}
	
	public float ConvertDamageToHealthMultiplier { 
		get { 
			// The getter returns the configured value from Storage.SkillConfig, not the serialized
			// field.
			return Storage.SkillConfig.SkillTakeHitHealMultiplier;  
		}
		protected set {
			_hp.ConvertDamageToHealthMultiplier = value;
		}
	}

	
	public abstract void StartPlaying();
	public abstract void StopPlaying();
	public abstract void ApplySkill(ID skillModelId);
	public abstract void AddSkill(SkillModel model, SkillProgressEvents skillProgressEvents);
	public abstract void RemoveSkill(ID skillModelId);
	#endregion
	
	/// <summary>
	/// Sets the speed, accuracy, reload, regen and damage-to-health multipliers to NORMAL_DEFAULT,
	/// the crit increments to 0, and the damage input and output multipliers to 0. The protected
	/// setters are reachable because this method is in the same class.
	/// </summary>
	protected void resetSkills() {
		ForwardSpeedMultiplier = NORMAL_DEFAULT;
		BackwardSpeedMultiplier = NORMAL_DEFAULT;
		StrafeSpeedMultiplier = NORMAL_DEFAULT;
		SprintSpeedMultiplier = NORMAL_DEFAULT;
		JumpForceMultiplier = NORMAL_DEFAULT;

		AccuracyMultiplier = NORMAL_DEFAULT;
		AccuracyDropMultiplier = NORMAL_DEFAULT;
		ClipReloadTimeMultiplier = NORMAL_DEFAULT;
		CritHitChanceIncrement = 0f;
		CritHitDamageIncrement = 0f;
		DamageOutputMultiplier = 0f;
		
		DamageInputMultiplier = 0f;
		ConvertDamageToHealthMultiplier = NORMAL_DEFAULT;
		HealthRegenMultiplier = NORMAL_DEFAULT;
	}

}
}

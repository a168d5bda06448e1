/*
 * Numeric codes for skill buff properties, grouped in hundreds: 1xx active, 2xx automatic, 3xx
 * passive and 4xx extra.
 */
namespace GALTARIO.Game.Model {

		/// <summary>
		/// Model skill property.
		/// </summary>
		public enum SkillProperty : int {
				activeBuffAccuracy = 101,
				activeBuffAccuracyDrop = 102,
				activeBuffBackwardSpeed = 103,
				activeBuffCritHitChance = 104,
				activeBuffCritHitDamage = 105,
				activeBuffDamage2Health = 106,
				activeBuffDamageInput = 107,
				activeBuffDamageOutput = 108,
				activeBuffForwardSpeed = 109,
				activeBuffSpeed = 110,
				activeBuffAccuracyRecoverRate = 111,

				/// <summary>
				/// Each *Max value closes its hundred block. For example, active buffs use 101 to
				/// 111 and stay below activeBuffMax at 199.
				/// </summary>
				activeBuffMax = 199,
				autoBuffAccuracy = 201,
				autoBuffCritHitChance = 202,
				autoBuffCritDamage = 203,
				autoBuffDamageInput = 204,
				autoBuffDamageOutput = 205,
				autoBuffSpeedChange = 206,

				autoBuffMax = 299,
				passiveBuffAccuracy = 301,
				passiveBuffClipReloadTime = 302,
				passiveBuffCritHitChance = 303,
				passiveBuffCritHitDamage = 304,
				passiveBuffDamageInput = 305,
				passiveBuffDamageOutput = 306,
				passiveBuffHealthRegen = 307,
				passiveBuffSpeed = 308,

				passiveBuffMax = 399,
				/// <summary>
				/// This is the only code in the 4xx block, and that block has no Max marker.
				/// </summary>
				extPropDamageTakenLimit = 401
		}

}

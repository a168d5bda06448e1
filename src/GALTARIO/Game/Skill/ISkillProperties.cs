/*
 * Read-only skill modifiers for movement, accuracy, reloading, critical hits, damage and healing.
 */
namespace GALTARIO.Game.Skill
{
    public interface ISkillProperties
    {
        float ForwardSpeedMultiplier { get; }
        float BackwardSpeedMultiplier { get; }
        float StrafeSpeedMultiplier { get; }
        float SprintSpeedMultiplier { get; }
        float JumpForceMultiplier { get; }

        float AccuracyMultiplier { get; }
        float AccuracyDropMultiplier { get; }
        float ClipReloadTimeMultiplier { get; }
        /// <summary>
        /// By name, the two crit values are increments, unlike the multiplier fields around them.
        /// </summary>
        float CritHitChanceIncrement { get; }
        float CritHitDamageIncrement { get; }
        float DamageOutputMultiplier { get; }
        float DamageInputMultiplier { get; }
        float ConvertDamageToHealthMultiplier { get; }
        float HealthRegenMultiplier { get; }
    }
}

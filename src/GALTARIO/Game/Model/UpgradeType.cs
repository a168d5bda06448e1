/*
 * UNKNOWN comes first, so a zero or default value reads as UNKNOWN.
 */
namespace GALTARIO.Game.Model
{
    // type of upgrade or skill
    public enum UpgradeType
    {
        UNKNOWN,
        DAMAGE,
        ROF,
        ACCURACY,
        RANGE,
        RELOAD_TIME,
        HEALTH,
        SPEED,
        REVERSE_SPEED,
        STRAFE,
        ARMOR,
    }
}

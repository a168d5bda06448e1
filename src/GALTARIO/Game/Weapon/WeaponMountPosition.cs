/*
 * Mount sides with explicit values 1 and 3, so zero, the default, matches neither member.
 */
namespace GALTARIO.Game.Weapon
{
    public enum WeaponMountPosition
    {
        Left = 1,
        Right = 3
    }
}

/*
 * Shooting mode choice between Local and Network, with Local as the default.
 */
namespace GALTARIO.Game.Weapon.Shooting
{
    public enum ShootingMode
    {
        Local,
        Network
    }
}

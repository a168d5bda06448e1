/*
 * Interface with two bool queries: whether fire is pressed and whether it is released.
 */
namespace GALTARIO.Game.Weapon.Shooting
{
    public interface IShootingController
    {
        bool IsFirePressed();
        bool IsFireReleased();
    }
}

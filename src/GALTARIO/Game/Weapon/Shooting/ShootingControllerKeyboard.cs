/*
 * Fire state comes from asking the shared InputProvider singleton about the button named in
 * FireButtonName, so changing that name in the inspector changes the trigger.
 */
using GALTARIO.Common.Controller;
using GALTARIO.Common.Unity;

namespace GALTARIO.Game.Weapon.Shooting
{
    /** Controls shooting with button input. */
    public class ShootingControllerKeyboard : ShootingController
    {
        public string FireButtonName = "Fire1";

        #region ShootingController methods

        public override bool IsFirePressed()
        {
            return UnitySingleton<InputProvider>.Instance.GetButton(FireButtonName);
        }

        #endregion
    }
}

using UnityEngine;
using GALTARIO.Game.Model;

namespace GALTARIO.Common.InputSystem
{
    /// <summary>
    /// Keeps the gamepad in step with the saved look sensitivity, which the settings page can
    /// change at any time.
    /// </summary>
    public class GamepadSync : MonoBehaviour
    {
        void Update()
        {
            InputJoystick gamepad = GALTARIOInput.GetJoystick(0);
            if (gamepad != null)
            {
                gamepad.Sensitivity = Storage.LocalSettings.LookSensitivity;
            }
        }
    }
}

/*
 * Each override looks up the name, then reads the combined devices or falls back to Unity's Input.
 * MovementSettings asks for "Fire1" to sprint, so sprint follows whatever the keymaps bind to
 * FIRE. MechCharacterController's "Vertical" reads YMOVE.
 */
using System.Collections.Generic;
using GALTARIO.Common.Controller;

namespace GALTARIO.Common.InputSystem
{
    /// <summary>
    /// Answers the input names the controllers ask for from GALTARIOInput's virtual keys; a name
    /// without a virtual key is left to the base provider.
    /// </summary>
    public class InputProviderGALTARIO : InputProvider
    {
        /// <summary>
        /// Names must match exactly, case included, so "mouse x" falls through to the base
        /// provider.
        /// </summary>
        private static readonly Dictionary<string, VirtualKey> keys = new Dictionary<string, VirtualKey>
        {
            { "Fire1", VirtualKey.FIRE },
            { "Horizontal", VirtualKey.XMOVE },
            { "Vertical", VirtualKey.YMOVE },
            { "Mouse X", VirtualKey.XLOOK },
            { "Mouse Y", VirtualKey.YLOOK },
            { "Horizontal_R", VirtualKey.XLOOK2 },
            { "Vertical_R", VirtualKey.YLOOK2 },
            { "Submit", VirtualKey.SUBMIT },
            { "Cancel", VirtualKey.CANCEL }
        };

        public override float GetAxis(string name)
        {
            VirtualKey key;
            // GALTARIOInput returns the reading farthest from zero among the active devices.
            return keys.TryGetValue(name, out key) ? GALTARIOInput.GetAxis(key) : base.GetAxis(name);
        }

        public override bool GetButton(string name)
        {
            VirtualKey key;
            return keys.TryGetValue(name, out key) ? GALTARIOInput.GetButton(key) : base.GetButton(name);
        }

        public override bool GetButtonDown(string name)
        {
            VirtualKey key;
            return keys.TryGetValue(name, out key) ? GALTARIOInput.GetButtonDown(key) : base.GetButtonDown(name);
        }
    }
}

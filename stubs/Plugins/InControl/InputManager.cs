// Stand-in for InControl: the namespace the actor files import; its devices are the engine stand-in's joysticks.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        // one name per joystick the host has attached (none unless it sets one)
        public static List<string> Devices
        {
            get { return new List<string>(Input.GetJoystickNames()); }
        }
    }
}

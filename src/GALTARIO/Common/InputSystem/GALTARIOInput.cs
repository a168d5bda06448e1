using UnityEngine;
using System.Collections.Generic;
using GALTARIO.Util;

namespace GALTARIO.Common.InputSystem
{
    /// <summary>
    /// Static input hub: answers VirtualKey queries from every device the input method uses. The
    /// keymap names the devices: "Touch" is the on-screen controls, any other entry ("Keyboard",
    /// "Joystick") a keyboard or gamepad read through Unity's Input.
    /// </summary>
    public static class GALTARIOInput
    {
        public const string TOUCH = "Touch";
        public const string KEYBOARD = "Keyboard";
        public const string JOYSTICK = "Joystick";

        private static Logger logger = LogManager.GetCurrentClassLogger();

        private static List<VirtualJoystick> _devices = new List<VirtualJoystick>();
        private static List<InputJoystick> _joysticks = new List<InputJoystick>();

        /// <summary>
        /// Made even when the method does not read touches, so a touch view can always register.
        /// </summary>
        public static TouchJoystick TouchInstance { get; private set; }

        /// <summary>
        /// AUTO reads the touch controls on phones and every other device elsewhere; COMPOSITE
        /// reads them all.
        /// </summary>
        public static void Initialize(Dictionary<string, KeyMap> keyMaps, InputMethod method)
        {
            bool mobile = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
            KeyMap touchMap;
            keyMaps.TryGetValue(TOUCH, out touchMap);
            TouchInstance = new TouchJoystick(touchMap);
            _devices = new List<VirtualJoystick>();
            _joysticks = new List<InputJoystick>();

            foreach (KeyValuePair<string, KeyMap> device in keyMaps)
            {
                bool touch = device.Key == TOUCH;
                bool used = method == InputMethod.COMPOSITE || (method == InputMethod.AUTO && touch == mobile)
                    || (method == InputMethod.TOUCH && touch) || (method == InputMethod.KEYBOARD && device.Key == KEYBOARD)
                    || (method == InputMethod.JOYSTICK && device.Key == JOYSTICK);
                if (!used)
                    continue;
                if (touch)
                {
                    _devices.Add(TouchInstance);
                }
                else
                {
                    InputJoystick joystick = new InputJoystick(device.Value, device.Key, _joysticks.Count);
                    _joysticks.Add(joystick);
                    _devices.Add(joystick);
                }
            }
            logger.Log("Initialize method={0} devices={1} joysticks={2}", method, _devices.Count, _joysticks.Count);
        }

        /// <summary>
        /// The keyboard or gamepad device with that number, counted in keymap order; null if none.
        /// </summary>
        public static InputJoystick GetJoystick(int number)
        {
            return number >= 0 && number < _joysticks.Count ? _joysticks[number] : null;
        }

        /// <summary>
        /// The value farthest from 0 among the devices.
        /// </summary>
        public static float GetAxis(VirtualKey key)
        {
            float value = 0f;
            for (int i = 0; i < _devices.Count; i++)
            {
                float newValue = _devices[i].GetAxis(key);
                if (Mathf.Abs(newValue) > Mathf.Abs(value))
                    value = newValue;
            }
            return value;
        }

        public static bool GetButton(VirtualKey key)
        {
            for (int i = 0; i < _devices.Count; i++)
            {
                if (_devices[i].GetButton(key))
                    return true;
            }
            return false;
        }

        public static bool GetButtonDown(VirtualKey key)
        {
            for (int i = 0; i < _devices.Count; i++)
            {
                if (_devices[i].GetButtonDown(key))
                    return true;
            }
            return false;
        }
    }
}

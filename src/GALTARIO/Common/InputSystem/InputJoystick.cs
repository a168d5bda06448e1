/*
 * Each query walks the key's bindings in the keymap the base keeps in _keymap. GetAxis sums the
 * bindings into one value, and GetButton is built on that sum. GetButtonDown and GetButtonUp
 * instead look for a press or release edge on any single binding. GALTARIOInput makes one of these
 * for each keyboard or gamepad keymap entry, and GamepadSync copies the saved look sensitivity
 * into number 0 every frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GALTARIO.Common.InputSystem
{
    /// <summary>
    /// Keyboard, mouse and gamepad read through Unity's Input. An axis binding names an input axis;
    /// a button binding names a KeyCode, or else an input button.
    /// </summary>
    public class InputJoystick : VirtualJoystick
    {
        /// <summary>
        /// Axis sums closer to 0 than this read as 0.
        /// </summary>
        public float DeadZone { get; set; }

        /// <summary>
        /// Scales the look keys only.
        /// </summary>
        public float Sensitivity { get; set; }

        public InputJoystick(KeyMap keymap, string name, int number)
            : base(keymap, name, number)
        {
            DeadZone = 0.01f;
            Sensitivity = 1f;
        }

        public override float XAxis
        {
            get { return GetAxis(VirtualKey.XAXIS); }
        }

        public override float YAxis
        {
            get { return GetAxis(VirtualKey.YAXIS); }
        }

        public override bool AnyKey
        {
            get { return Input.anyKey; }
        }

        /// <summary>
        /// A binding gives its axis value times its own sensitivity, or 1 while held. It is negated
        /// if Inverted and added only if it passes its trigger condition. With W held and an
        /// inverted S also held, 1 and -1 sum to 0.
        /// </summary>
        public override float GetAxis(VirtualKey key)
        {
            List<KeyProperty> keys = _keymap.Get(key);
            // A key with no bindings reads as 0.
            if (keys == null)
                return 0f;

            float value = 0f;
            for (int i = 0; i < keys.Count; i++)
            {
                KeyProperty keyprop = keys[i];
                float newValue = keyprop.IsAxis ? Input.GetAxis(keyprop.Name) * keyprop.Sensitivity : (held(keyprop) ? 1f : 0f);
                if (keyprop.Inverted)
                    newValue = -newValue;
                // A POSITIVE binding that reads -0.4 is skipped. Any condition not listed passes
                // every value.
                if (triggers(keyprop.TriggerCondition, newValue))
                    value += newValue;
            }

            // The dead zone tests the sum, before sensitivity or clamping. Two axes at 0.8 sum to
            // 1.6, which clamps to 1 for movement; for a look key with Sensitivity 2 it gives 3.2.
            if (Mathf.Abs(value) < DeadZone)
                return 0f;

            // Look values keep mouse deltas above 1; movement and buttons stay within -1..1.
            return isLook(key) ? value * Sensitivity : Mathf.Clamp(value, -1f, 1f);
        }

        public override bool GetButton(VirtualKey key)
        {
            // A button counts as held when its summed value is non-zero. Two opposite bindings
            // held together cancel out and read as not held.
            return GetAxis(key) != 0f;
        }

        public override bool GetButtonDown(VirtualKey key)
        {
            return anyButton(key, true);
        }

        public override bool GetButtonUp(VirtualKey key)
        {
            return anyButton(key, false);
        }

        private bool anyButton(VirtualKey key, bool down)
        {
            List<KeyProperty> keys = _keymap.Get(key);
            for (int i = 0; keys != null && i < keys.Count; i++)
            {
                KeyProperty keyprop = keys[i];
                // Axis bindings never report a press or release edge, so only key and button
                // bindings count here. One changed binding is enough.
                if (keyprop.IsAxis)
                    continue;
                bool changed = keyprop.ToKeycode != KeyCode.None
                    ? (down ? Input.GetKeyDown(keyprop.ToKeycode) : Input.GetKeyUp(keyprop.ToKeycode))
                    : (down ? Input.GetButtonDown(keyprop.Name) : Input.GetButtonUp(keyprop.Name));
                if (changed)
                    return true;
            }
            return false;
        }

        private static bool held(KeyProperty keyprop)
        {
            return keyprop.ToKeycode != KeyCode.None ? Input.GetKey(keyprop.ToKeycode) : Input.GetButton(keyprop.Name);
        }

        private static bool triggers(KeyTriggerCondition condition, float value)
        {
            switch (condition)
            {
                case KeyTriggerCondition.POSITIVE: return value > 0f;
                case KeyTriggerCondition.NEGATIVE: return value < 0f;
                case KeyTriggerCondition.ONE: return value == 1f;
                case KeyTriggerCondition.MINUS_ONE: return value == -1f;
                case KeyTriggerCondition.ABS_ONE: return Mathf.Abs(value) == 1f;
                default: return true;
            }
        }

        private static bool isLook(VirtualKey key)
        {
            // The range test depends on LOOKUP through LOOKLEFT lying next to each other in
            // VirtualKey's order.
            return (key >= VirtualKey.LOOKUP && key <= VirtualKey.LOOKLEFT) || key == VirtualKey.XLOOK || key == VirtualKey.YLOOK
                || key == VirtualKey.XLOOK2 || key == VirtualKey.YLOOK2;
        }
    }
}

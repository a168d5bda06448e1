/*
 * Adapts touch-screen controls to the VirtualJoystick interface. Each virtual key is looked up in
 * the key map, and every KeyProperty mapped to it is read by name from the registered
 * TouchJoystickViewController. Axis reads add up the filtered values of all mappings and clamp the
 * total. Button queries ask the controller once per mapping and return on the first hit. Until
 * RegisterController supplies a controller, or while that controller is paused, every query
 * reports zero or false.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GALTARIO.Common.InputSystem
{
    public class TouchJoystick : VirtualJoystick
    {
        public override float XAxis
        {
            get
            {
                return GetAxis(VirtualKey.XAXIS);
            }
        }

        public override float YAxis
        {
            get
            {
                return GetAxis(VirtualKey.YAXIS);
            }
        }

        public override bool AnyKey
        {
            get
            {
                return anyKey();
            }
        }

        /// <summary>
        /// Passes the name "Touch" and number 0 to the base; a null keymap leaves the base with its
        /// own empty KeyMap.
        /// </summary>
        public TouchJoystick(KeyMap keymap)
            : base(keymap, "Touch", 0)
        {
            // Intentionally left blank.
        }

        /// <summary>
        /// Set only by RegisterController; every read treats a null controller the same as a paused
        /// one.
        /// </summary>
        private TouchJoystickViewController _controller;

        private bool anyKey()
        {
            if (_controller == null || _controller.IsPaused == true)
                return false;

            return _controller.AnyKey;
        }

        public override float GetAxis(VirtualKey key)
        {
            return ReadFromJoystick(key);
        }

        /// <summary>
        /// Any non-zero combined value counts as pressed, so a negative result also reads as held,
        /// for example an inverted button kept by NON_ZERO, which gives -1.
        /// </summary>
        public override bool GetButton(VirtualKey key)
        {
            float value = ReadFromJoystick(key);
            if (value == 0)
                return false;

            return true;
        }

        /// <summary>
        /// True when at least one mapping of the key went down this frame; a key absent from the
        /// map returns false.
        /// </summary>
        public override bool GetButtonDown(VirtualKey key)
        {
            if (_controller == null || _controller.IsPaused == true)
                return false;

            List<KeyProperty> keys = _keymap.Get(key);
            if (keys == null)
                return false;

            for (int i = 0; i < keys.Count; i++)
            {
                if (_controller.GetButtonDown(keys[i].Name) == true)
                    return true;
            }

            return false;
        }

        public override bool GetButtonUp(VirtualKey key)
        {
            if (_controller == null || _controller.IsPaused == true)
                return false;

            List<KeyProperty> keys = _keymap.Get(key);
            if (keys == null)
                return false;

            for (int i = 0; i < keys.Count; i++)
            {
                if (_controller.GetButtonUp(keys[i].Name) == true)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Combines every mapping of the key into one value. Axis mappings are scaled by
        /// Sensitivity, buttons give 0 or 1, and Inverted flips the sign. Example: an axis reading
        /// 0.6 with Sensitivity 2 gives 1.2; inverted it becomes -1.2, which NEGATIVE or NON_ZERO
        /// keeps, and the total then clamps to -1.
        /// </summary>
        private float ReadFromJoystick(VirtualKey key)
        {
            if (_controller == null || _controller.IsPaused == true)
                return 0f;

            List<KeyProperty> keys = _keymap.Get(key);

            if (keys == null || keys.Count == 0)
                return 0f;

            float value = 0f;
            for (int i = 0; i < keys.Count; i++)
            {
                float newValue;
                KeyProperty keyprop = keys[i];
                if (keyprop.IsAxis)
                {
                    newValue = _controller.GetAxis(keyprop.Name, keyprop.Orientation);
                    newValue *= keyprop.Sensitivity;
                }
                else
                {
                    newValue = _controller.GetButton(keyprop.Name) ? 1 : 0;
                }

                if (keyprop.Inverted == true)
                {
                    newValue = -newValue;
                }

                // A value that fails its mapping's condition adds nothing; ABS_ONE, ONE and
                // MINUS_ONE pass only an exact 1 or -1, so a scaled axis counts there only when it
                // lands on exactly that value.
                if (keyprop.TriggerCondition == KeyTriggerCondition.NON_ZERO)
                {
                    value += newValue;
                }
                else if (keyprop.TriggerCondition == KeyTriggerCondition.POSITIVE &&
                    newValue > 0f)
                {
                    value += newValue;
                }
                else if (keyprop.TriggerCondition == KeyTriggerCondition.NEGATIVE &&
                    newValue < 0f)
                {
                    value += newValue;
                }
                else if (keyprop.TriggerCondition == KeyTriggerCondition.ABS_ONE &&
                    Mathf.Abs(newValue) == 1f)
                {
                    value += newValue;
                }
                else if (keyprop.TriggerCondition == KeyTriggerCondition.ONE &&
                    newValue == 1f)
                {
                    value += newValue;
                }
                else if (keyprop.TriggerCondition == KeyTriggerCondition.MINUS_ONE &&
                    newValue == -1f)
                {
                    value += newValue;
                }
            }

            // Totals nearer zero than 0.01, such as 0.004 left when opposing mappings almost
            // cancel, read as exactly 0; anything else is clamped to [-1, 1].
            if (Mathf.Abs(value) < 0.01f)
                return 0f;

            return Mathf.Clamp(value, -1f, 1f);
        }

        public void RegisterController(TouchJoystickViewController controller)
        {
            _controller = controller;
        }
    }
}

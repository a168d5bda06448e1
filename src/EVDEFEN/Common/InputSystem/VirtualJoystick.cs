/*
 * Base for named, numbered input devices that read virtual keys through a KeyMap. Subclasses
 * supply the axis and button reads, while this class changes the mapped KeyProperty objects in
 * place.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GALTARIO.Common.InputSystem
{
    public abstract class VirtualJoystick
    {
        public string Name
        {
            get;
            private set;
        }

        public int Number
        {
            get;
            private set;
        }

        public abstract float XAxis
        {
            get;
        }

        public abstract float YAxis
        {
            get;
        }

        public abstract bool AnyKey
        {
            get;
        }

        protected KeyMap _keymap;

        /// <summary>
        /// An empty KeyMap is used when none is given, so _keymap is never null after construction.
        /// </summary>
        public VirtualJoystick(KeyMap keymap, string name, int number)
        {
            Name = name;
            Number = number;

            _keymap = new KeyMap();

            if (keymap != null)
            {
                _keymap = keymap;
            }
        }

        /// <summary>
        /// Clamps the value to [0.5, 2] before applying it to every mapping of the key; for example
        /// 3 becomes 2 and 0.1 becomes 0.5.
        /// </summary>
        public virtual void SetSentivity(VirtualKey key, float sensitivity)
        {
            float s = Mathf.Clamp(sensitivity, 0.5f, 2f);

            List<KeyProperty> keys = _keymap.Get(key);
            for (int i = 0; i < keys.Count; i++)
            {
                keys[i].Sensitivity = s;
            }
        }

        /// <summary>
        /// Toggles the flag rather than setting it, so a second call restores the original
        /// direction.
        /// </summary>
        public virtual void InvertKey(VirtualKey key)
        {
            List<KeyProperty> keys = _keymap.Get(key);
            for (int i = 0; i < keys.Count; i++)
            {
                keys[i].Inverted = !keys[i].Inverted;
            }
        }

        public abstract float GetAxis(VirtualKey key);

        public abstract bool GetButton(VirtualKey key);

        public abstract bool GetButtonDown(VirtualKey key);

        public abstract bool GetButtonUp(VirtualKey key);
    }
}

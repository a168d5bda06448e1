/*
 * Describes one input binding: its name, axis flags, inversion, sensitivity and trigger condition.
 * At construction it tries to resolve the name to a Unity KeyCode.
 */
using System;
using UnityEngine;


namespace GALTARIO.Common.InputSystem
{
    public class KeyProperty : ICloneable
    {

        public string Name { get; private set; }
        public bool IsAxis { get; private set; }
        public AxisOrientation Orientation { get; private set; }
        public bool Inverted { get; set; }
        public float Sensitivity { get; set; }
        public KeyTriggerCondition TriggerCondition { get; private set; }
        public KeyCode ToKeycode { get; private set; }



        public KeyProperty(string name, bool isAxis = false, bool inverted = false, float sentitivity = 1, KeyTriggerCondition condition = KeyTriggerCondition.NON_ZERO, AxisOrientation orientation = AxisOrientation.NONE) 
        {
            Name = name;
            IsAxis = isAxis;
            Inverted = inverted;
            TriggerCondition = condition;
            Orientation = orientation;
            Sensitivity = sentitivity;

            try
            {
                // "Space" maps to KeyCode.Space, while an axis name such as "Mouse X" matches no
                // member and falls back to default(KeyCode).
                ToKeycode = (KeyCode) Enum.Parse(typeof (KeyCode), name);
            }
            catch (ArgumentException)
            {
                ToKeycode = default(KeyCode);
            }
        }



        public object Clone()
        {
            // Goes through the constructor, so ToKeycode is parsed again and Inverted and
            // Sensitivity are copied at their current values.
            return new KeyProperty(Name, IsAxis, Inverted, Sensitivity, TriggerCondition, Orientation);
        }
    }
}

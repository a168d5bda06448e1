/*
 * Holds the settings of one input binding: its name, axis flag, inversion, sensitivity, trigger
 * condition and orientation. When the name matches a Unity KeyCode, it is also turned into that
 * KeyCode.
 */
using UnityEngine;
using System;

namespace EVDEFEN.Common.InputSystem
{
	public class KeyProperty : System.ICloneable
	{
		public KeyProperty( string name, bool isAxis = false, bool inverted = false, float sentitivity = 1.0f, KeyTriggerCondition condition = KeyTriggerCondition.NON_ZERO, AxisOrientation orientation = AxisOrientation.NONE )
		{
			// Initialize Class to be nonnull
			Name = name;
			IsAxis = isAxis;
			Inverted = inverted;
			TriggerCondition = condition;
			Orientation = orientation;
			Sensitivity = sentitivity;

			try
			{
				// Enum.Parse matches case-sensitively here; a name that is not a KeyCode member
				// throws ArgumentException and falls back to KeyCode.None. A null name also lands
				// there, since ArgumentNullException derives from ArgumentException.
				ToKeycode = (KeyCode) Enum.Parse( typeof( KeyCode ), name );
			}
			catch ( ArgumentException )
			{
				ToKeycode = KeyCode.None;
			}
		}
		
		public string Name { get; private set; }
		public bool IsAxis { get; private set; }
		public AxisOrientation Orientation { get; private set; }
		public bool Inverted { get; set; }
		public float Sensitivity { get; set; }
		public KeyTriggerCondition TriggerCondition { get; private set; }
		public KeyCode ToKeycode { get; private set; }

		public object Clone()
		{
			// The copy is built through the constructor, so it works out ToKeycode again from Name
			// and takes the current Inverted and Sensitivity values, which are publicly settable.
			return new KeyProperty( Name, IsAxis, Inverted, Sensitivity, TriggerCondition, Orientation );
		}
	}
}

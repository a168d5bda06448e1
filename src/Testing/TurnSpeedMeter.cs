/*
 * Shows a turn speed in the required Text every frame. If a Rigidbody is set, the speed is its
 * angular velocity magnitude in radians per second. Otherwise it is estimated from how much one
 * Euler angle of measuringTransform changes each frame, as degrees per second over half-second
 * windows. Start appends the number format to the label, so labelText becomes a format string such
 * as "Turn speed {0:0.0}".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Testing
{
	[RequireComponent (typeof(Text))]
	public class TurnSpeedMeter : MonoBehaviour
	{
		public enum TurnAxis
		{
			axisX,
			axisY,
			axisZ
		}

		public Text displayText;
		public Rigidbody measuringRigidbody;
		public TurnAxis rotationAxis;
		public Transform measuringTransform;
		public string labelText = "Turn speed";
		public float value;
		public float curAngle;
		public float prevAngle;

		private string textFormat = "{0:0.0}";
		private float fpsMeasurePeriod = 0.5f;
		private float fpsAccumulator;
		private float fpsNextPeriod;

		private void Start()
		{
			displayText = GetComponent<Text> ();
			if (displayText == null) {
				Debug.LogError ("Unable to find Text component: " + gameObject.name);
				enabled = false;
			}
			labelText = string.Format ("{0} {1}", labelText, textFormat);
			fpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
		}

		private void Update()
		{
			if (measuringRigidbody != null)
			{
				value = measuringRigidbody.angularVelocity.magnitude;
			}
			else
			{
				value = getAngularVelocity ();
			}

			displayText.text = string.Format(labelText, value);
		}

		private float getAngularVelocity()
		{
			prevAngle = curAngle;
			switch (rotationAxis)
			{
				case TurnAxis.axisX:
					curAngle = measuringTransform.eulerAngles.x;
				break;

				case TurnAxis.axisY:
					curAngle = measuringTransform.eulerAngles.y;
				break;

				case TurnAxis.axisZ:
					curAngle = measuringTransform.eulerAngles.z;
				break;
			}

			float result = Mathf.Abs(prevAngle - curAngle);
			// Handles the wrap at 0/360. Going from prev 350 to cur 10, the raw difference is 340;
			// cur is not above 180, so the result is 360 - 350 + 10 = 20.
			if (result > 180.0f)
			{
				if (curAngle > 180.0f)
				{
					result = 360.0f - curAngle + prevAngle;
				}
				else
				{
					result = 360.0f - prevAngle + curAngle;
				}
			}

			fpsAccumulator += result;
			
			if (Time.realtimeSinceStartup > fpsNextPeriod)
			{
				// Degrees summed over the window, divided by its length: 9 degrees in 0.5 s gives
				// 18 per second.
				result = fpsAccumulator / fpsMeasurePeriod;				
				fpsAccumulator = 0f;
				// Advancing from the old deadline, not from the current time, keeps the windows on
				// a fixed half-second grid.
				fpsNextPeriod += fpsMeasurePeriod;
				return result;
			} 
			
			// Between window ends the last shown value is returned, so the display changes about
			// twice a second.
			return value;
		}
	}
}

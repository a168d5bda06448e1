/*
 * Displays the speed of a target Rigidbody in the required Text every frame, as the label followed
 * by a one-decimal number. Without a target it disables itself in Start. OnBaseActor takes an
 * actor's Rigidbody and enables the meter only if there is one, and NoBaseActor clears the target
 * and disables the meter.
 */
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Game.Actor;

namespace Testing
{
	[RequireComponent (typeof(Text))]
	public class VelocityMeter : MonoBehaviour
	{
		public Text displayText;
		public Rigidbody measuringTarget;
		public string labelText = "Speed";
		public float value;

		private string textFormat = "{0:0.0}";

		private void Start()
		{
			displayText = GetComponent<Text> ();
			if (displayText == null) {
				Debug.LogError ("Unable to find Text component: " + gameObject.name);
				enabled = false;
			}
			labelText = string.Format ("{0} {1}", labelText, textFormat);
			if (measuringTarget != null) {

			} else {
				enabled = false;
			}
		}

		private void OnBaseActor(BaseActor instance)
		{
			measuringTarget = instance.gameObject.GetComponent<Rigidbody>();
			enabled = measuringTarget != null;
		}

		private void NoBaseActor()
		{
			measuringTarget = null;
			enabled = false;
		}

		/// <summary>
		/// Runs only while enabled, which the other methods tie to having a non-null target.
		/// </summary>
		private void Update()
		{
			value = measuringTarget.velocity.magnitude;
			displayText.text = string.Format(labelText, value);
		}
	}
}

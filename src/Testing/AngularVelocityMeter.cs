/*
 * Shows how fast a target turns around one axis, in degrees per second. Each Update compares the
 * target's rotation with the previous frame's, converts the difference to an angle and axis, and
 * divides by the frame time. It then shows the absolute component on the chosen axis. The target
 * is set in the Inspector or by the OnBaseActor and NoBaseActor messages that ActorListener
 * broadcasts, and these messages also enable and disable the component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Testing
{
    [RequireComponent(typeof(Text))]
    public class AngularVelocityMeter : MonoBehaviour
    {
        public enum TurnAxis
        {
            axisX,
            axisY,
            axisZ
        }

        public Text displayText;
        public TurnAxis rotationAxis;
        public Transform measuringTarget;
        public float value;
        public string labelText = "Angular speed";
        private string textFormat = "{0:0}";

        private Vector3 angularVelocity = Vector3.zero;
        private float curAngle;
        private Vector3 axis;
        private Quaternion curRot;
        private Quaternion prevRot;
        private Quaternion deltaRot;

        // Use this for initialization
        private void Start ()
        {
            displayText = GetComponent<Text>();
            if(displayText == null)
            {
                Debug.LogError("Unable to find Text component: " + gameObject.name);
                enabled = false;
            }

            labelText = string.Format("{0} {1}", labelText, textFormat);

            // Without a target the component stays disabled, since Update reads measuringTarget
            // without a null check. prevRot starts at the target's rotation, so the first reading
            // is not a jump from identity.
            if(measuringTarget != null)
            {
                prevRot = measuringTarget.rotation;
            }
            else
            {
                enabled = false;
            }
        }

        private void OnBaseActor(GALTARIO.Game.Actor.BaseActor instance)
        {
            measuringTarget = instance.gameObject.GetComponent<Transform>();
            if(measuringTarget != null)
            {
                prevRot = measuringTarget.rotation;
            }
            enabled = measuringTarget != null;
        }

        private void NoBaseActor()
        {
            measuringTarget = null;
            enabled = false;
        }
	
        // Update is called once per frame
        private void Update()
        {
            value = calculateAngularVelocity();
            displayText.text = string.Format(labelText, value);
        }

        private float calculateAngularVelocity()
        {
            curRot = measuringTarget.rotation;
            // This is the rotation since the last frame, expressed in the previous rotation's
            // frame. prevRot is updated right away so that each frame measures only its own
            // change.
            deltaRot = Quaternion.Inverse(prevRot) * curRot;
            prevRot = curRot;

            deltaRot.ToAngleAxis(out curAngle, out axis);

            // No rotation, or an infinite component on the measured axis, reads as 0.
            if (axis == Vector3.zero) { return 0; }
            switch (rotationAxis)
            {
                case TurnAxis.axisX:
                    if (axis.x == float.PositiveInfinity || axis.x == float.NegativeInfinity) { return 0; }
                    break;
                case TurnAxis.axisY:
                    if (axis.y == float.PositiveInfinity || axis.y == float.NegativeInfinity) { return 0; }
                    break;
                case TurnAxis.axisZ:
                    if (axis.z == float.PositiveInfinity || axis.z == float.NegativeInfinity) { return 0; }
                    break;
            }

            // ToAngleAxis gives 0 to 360 degrees, and angles over 180 become the shorter turn the
            // other way: 350 becomes -10. Ten degrees over a 0.02 s frame gives 500 degrees per
            // second, spread along the axis and shown as an absolute value.
            if(curAngle > 180)
            {
                curAngle = curAngle - 360;
            }
            curAngle = curAngle / Time.deltaTime;
            angularVelocity = axis.normalized * curAngle;

            switch (rotationAxis)
            {
                case TurnAxis.axisX:
                    return Mathf.Abs(angularVelocity.x);
                case TurnAxis.axisY:
                    return Mathf.Abs(angularVelocity.y);
                case TurnAxis.axisZ:
                    return Mathf.Abs(angularVelocity.z);
                default:
                    return 0;
            }
        }
    }
}

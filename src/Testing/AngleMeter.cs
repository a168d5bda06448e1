/*
 * Displays one Euler angle of a target Transform in a Text, folded into 0 to 180 degrees and
 * formatted with one decimal.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Testing
{
    [RequireComponent(typeof(Text))]
    public class AngleMeter : MonoBehaviour
    {
        public enum RotationAxis
        {
            axisX,
            axisY,
            axisZ
        }

        public Text displayText;
        public RotationAxis rotationAxis;
        public Transform measuringTarget;
        public float value;
        public string labelText = "Angle";
        private string textFormat = "{0:0.0}";


        // Use this for initialization
        private void Start ()
        {
            displayText = GetComponent<Text>();
            if(displayText == null)
            {
                Debug.LogError("Unable to find Text component: " + gameObject.name);
                enabled = false;
            }

            // Builds the format once, for example "Angle {0:0.0}", so Update only fills in the
            // number.
            labelText = string.Format("{0} {1}", labelText, textFormat);
        }
	
        // Update is called once per frame
        private void Update()
        {
            if(measuringTarget != null)
            {
                value = readLocalRotation();
                // Folds angles past 180 to their distance from 0: 350 reads as 10.0, so a tilt
                // either way shows the same value.
                if(value > 180)
                {
                    value = 360 - value;
                }
                displayText.text = string.Format(labelText, value);
            }
        }

        private float readLocalRotation()
        {
            // Uses eulerAngles, the world rotation, whose components run from 0 to 360.
            switch (rotationAxis)
            {
                case RotationAxis.axisX:
                    return measuringTarget.eulerAngles.x;
                case RotationAxis.axisY:
                    return measuringTarget.eulerAngles.y;
                case RotationAxis.axisZ:
                    return measuringTarget.eulerAngles.z;
                default:
                    return 0;
            }
        }
    }
}

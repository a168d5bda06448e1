/*
 * Shows the speed of a tagged target in a UI Text, worked out three ways. Awake finds the Text and
 * the target and disables the component if either is missing. Start records baseline positions,
 * and Update calls calculate and then writes the average of methods 1 and 3. Method 1 samples
 * displacement every measurePeriod seconds, method 2 divides each frame's displacement by
 * deltaTime, and method 3 averages method 2 over frameLimit3 frames.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EVDEFEN.UI.Test
{
	/// <summary>
	/// Test script to calculate velocity one way or another.
	/// </summary>
    [RequireComponent(typeof(Text))]
    public class VelocityMeter : MonoBehaviour
    {
        public string targetTag = "Player";
        public GameObject target;
        public UnityEngine.UI.Text displayText;
        public string textFormat = "Speed {0} m/s";

        public float measurePeriod = 0.25f;
        private float nextPeriod;
        private Vector3 prevPosition1;
        private Vector3 deltaPosition1;
        public float currentSpeed1;

        private float currentSpeed2;
        private Vector3 prevPosition2;
        private Vector3 deltaPosition2;

        public float currentSpeed3;
        private float cumulativeSpeed3;
        private int frameCount3;
        private int frameLimit3;

        void Awake()
        {
            frameLimit3 = 15;
            displayText = GetComponent<Text>();
            if (displayText != null)
            {
                // The Text's own content becomes textFormat when its first "{0" comes before its
                // first "}". When it has neither, both indexes are -1 and the default stays.
                if (displayText.text.IndexOf("{0") < displayText.text.IndexOf("}"))
                {
                    textFormat = displayText.text;
                }
            }
            else
            {
                Debug.LogError("Unable to find Text component: " + gameObject.name);
                this.enabled = false;
            }

            if (target == null && !string.IsNullOrEmpty(targetTag))
            {
                target = GameObject.FindGameObjectWithTag(targetTag);
            }
            if (target == null)
            {
                Debug.LogError("Unable to find 'target' to track for: " + gameObject.name);
                this.enabled = false;
                return;
            }
        }

        void Start()
        {
            if (target != null)
            {
                // These are the baselines for methods 1 and 2, so the first samples measure
                // movement from where the target stood at Start.
                prevPosition1 = target.transform.position;
                prevPosition2 = target.transform.position;
                nextPeriod = Time.time + measurePeriod;
            }
        }

        void Update()
        {
            if (target != null)
            {
                calculate();

                // The speed is shown to one decimal place: method 1 at 6 m/s and method 3 at 5 m/s
                // shows "Speed 5.5".
                displayText.text = string.Format("Speed {0:#0.0}", (currentSpeed1+currentSpeed3)/2);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        private void calculate()
        {
            // Method 1
            if (Time.time > nextPeriod)
            {
                deltaPosition1 = target.transform.position - prevPosition1;
                prevPosition1 = target.transform.position;
                // Divides by the game time elapsed since the previous sample. With 0.25 s and 1.5 m
                // moved this gives 6 m/s.
                currentSpeed1 = deltaPosition1.magnitude / (Time.time - (nextPeriod - measurePeriod));
                nextPeriod = Time.time + measurePeriod;
            }

            // A zero deltaTime, as when time is paused, would divide by zero in method 2, so such
            // a frame adds nothing to methods 2 and 3.
            if (Time.deltaTime != 0.0f)
            {
                // Method 2
                deltaPosition2 = target.transform.position - prevPosition2;
                prevPosition2 = target.transform.position;
                currentSpeed2 = deltaPosition2.magnitude / Time.deltaTime;

                // Method 3
                if (frameCount3 >= frameLimit3)
                {
                    // With frameLimit3 at 15, the first average covers 15 samples. The closing
                    // frame's sample then starts the next window at count 1, so each later window
                    // also holds 15.
                    currentSpeed3 = cumulativeSpeed3 / frameCount3;
                    cumulativeSpeed3 = currentSpeed2;
                    frameCount3 = 1;
                }
                else
                {
                    cumulativeSpeed3 += currentSpeed2;
                    frameCount3++;
                }
            }

            // Until method 3 produces its first average, or while it averages to zero, method 1 is
            // forced to zero too, so the display reads zero.
            if (currentSpeed3 == 0f)
            {
                currentSpeed1 = 0f;
            }
        }
    }
}

/*
 * Turns mouse axis input into camera pitch and character yaw, with optional smoothing and a cursor
 * lock the user can toggle. Init resets the camera's local rotation and captures the starting
 * orientations of the character and camera as base rotations. LookRotation is meant to be called
 * each frame after Init: it first refreshes the lock state and does nothing while unlocked. Mouse
 * deltas build up into one pair of absolute angles that is applied on top of the captured bases on
 * every call, so rotations are rebuilt from those bases rather than stacked onto the previous
 * frame. Without a character, the yaw goes to the camera instead.
 */
using System;
using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Util;


namespace GALTARIO.Common.Controller
{
    [Serializable]
    public class SmoothMouseLook : ILookController
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Running totals in degrees, x for yaw and y for pitch; Init does not reset them.
        /// </summary>
        private Vector2 _mouseAbsolute;
        /// <summary>
        /// Last smoothed per-call delta, kept between calls so each Lerp eases from the previous
        /// value.
        /// </summary>
        private Vector2 _smoothMouse;
        Vector2 targetCameraDirection;
        Vector2 targetCharacterDirection;

        /// <summary>
        /// Full allowed range per axis; 360 or more turns clamping off for that axis, while x = 180
        /// would hold yaw between -90 and 90.
        /// </summary>
        public Vector2 clampInDegrees = new Vector2(360, 180);
        public Vector2 sensitivity = new Vector2(2, 2);
        public bool smoothing = true;
        /// <summary>
        /// The Lerp factor is 1 / smoothingAmount, so 2 moves halfway toward the new input on each
        /// call; the input is also pre-scaled by this amount.
        /// </summary>
        public Vector2 smoothingAmount = new Vector2(2,2);

        public bool lockCursor = true;
        /// <summary>
        /// Starts locked; LookRotation ignores the mouse while this is false.
        /// </summary>
        private bool m_cursorIsLocked = true;


        public void Init(Transform character, Transform camera)
        {
            // The camera base becomes identity, and assigning eulerAngles to a Vector2 drops the z
            // (roll) component.
            camera.localRotation = Quaternion.identity;
            targetCameraDirection = camera.localRotation.eulerAngles;
            targetCharacterDirection = character.transform.localRotation.eulerAngles;

            logger.Log("Init characterDIR={0} cameraDIR={1}", targetCharacterDirection, targetCameraDirection);
        }

        public void LookRotation(Transform character, Transform camera)
        {
            // Runs first so that an Escape or right-click release stops rotation in the same
            // frame.
            UpdateCursorLock();

            if (!m_cursorIsLocked)
            {
                return;
            }

            Quaternion cameraQuat = Quaternion.Euler(targetCameraDirection);
            Quaternion characterQuat = Quaternion.Euler(targetCharacterDirection);

            var mouse =  new Vector2(InputProvider.Instance.GetAxis("Mouse X"), InputProvider.Instance.GetAxis("Mouse Y"));

            if (smoothing)
            {
                // With sensitivity 2, smoothingAmount 2 and a steady raw input of 1, the scaled
                // input is 4 and _smoothMouse goes 0 → 2 → 3 → 3.5, closing on 4.
                mouse = Vector2.Scale(mouse, new Vector2(sensitivity.x * smoothingAmount.x, sensitivity.y * smoothingAmount.y));

                _smoothMouse.x = Mathf.Lerp(_smoothMouse.x, mouse.x, 1f / smoothingAmount.x);
                _smoothMouse.y = Mathf.Lerp(_smoothMouse.y, mouse.y, 1f / smoothingAmount.y);

                _mouseAbsolute += _smoothMouse;
            }
            else
            {
                _mouseAbsolute += Vector2.Scale(mouse, sensitivity);
            }

            if (clampInDegrees.x < 360)
            {
                _mouseAbsolute.x = Mathf.Clamp(_mouseAbsolute.x, -clampInDegrees.x * 0.5f, clampInDegrees.x * 0.5f);
            }
            // Pitch turns about the camera base's right axis and is negated, because a positive
            // turn about Unity's right axis tilts the view down.
            Quaternion yRotation = Quaternion.AngleAxis(-_mouseAbsolute.y, cameraQuat * Vector3.right);
            camera.localRotation = yRotation;

            if (clampInDegrees.y < 360)
            {
                _mouseAbsolute.y = Mathf.Clamp(_mouseAbsolute.y, -clampInDegrees.y * 0.5f, clampInDegrees.y * 0.5f);
            }
            camera.localRotation *= cameraQuat;

            // Rotate the character horizontally.
            if (character)
            {
                // Yaw about the character's up axis, then the captured base is reapplied.
                Quaternion xRotation = Quaternion.AngleAxis(_mouseAbsolute.x, character.up);
                character.localRotation = xRotation;
                character.localRotation *= characterQuat;
            }
            else
            {
                // With no character, yaw turns about world up expressed in camera space and is
                // appended after the pitch.
                Quaternion xRotation = Quaternion.AngleAxis(_mouseAbsolute.x, camera.InverseTransformDirection(Vector3.up));
                camera.localRotation *= xRotation;
            }
        }


        /// <summary>
        /// When lockCursor is false the lock state is left as it was (initially locked), so
        /// LookRotation keeps running. Escape and right-button releases are checked first, so they
        /// win over a left release in the same frame.
        /// </summary>
        public void UpdateCursorLock()
        {

            if (!lockCursor)
            {
                return;
            }

                //allow the end user to escape from the lock
                if ((Input.GetKeyUp(KeyCode.Escape)) ||
                    (Input.GetMouseButtonUp(1)))
                {
                    m_cursorIsLocked = false;
                }
                //allow the end user to reaquire the lock
                else if (Input.GetMouseButtonUp(0))
                {
                    m_cursorIsLocked = true;
                }

                if (m_cursorIsLocked)
                {
                    Screen.lockCursor = true;
                }
                else if (!m_cursorIsLocked)
                {
                    Screen.lockCursor = false;
                }
        }
    }
}

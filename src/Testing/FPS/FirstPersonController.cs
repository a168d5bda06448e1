/*
 * Moves a Rigidbody character from InputProvider axes, using impulses relative to the camera, and
 * turns the body for yaw and the camera for pitch. Update applies keyboard rotation once per frame
 * and latches a jump press. FixedUpdate runs the ground check, pushes the body along the ground
 * plane, and applies drag, the jump and idle sleep. It also keeps the body on the ground after it
 * walks off a ledge, then clears the latch. Speeds come from MovementSettings, scaled by skill
 * multipliers when present, and Pause stops input handling until Resume.
 */
using System;
using System.Collections;
using UnityEngine;
using GALTARIO.Common.Controller;
using GALTARIO.Game.Model;
using GALTARIO.Game.Service;
using GALTARIO.Game.Skill;

namespace Testing.FPS
{
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(CapsuleCollider))]
    public class FirstPersonController : MonoBehaviour
    {
        public Camera _camera;
        public MovementSettings movementSettings = new MovementSettings();
        public MouseLook mouseLook = new MouseLook();
        public KeyboardRotate keyboardRotate = new KeyboardRotate();
        public AdvancedSettings advancedSettings = new AdvancedSettings();

        /// <summary>
        /// Set by GroundCheck on every physics step and shown in the Inspector.
        /// </summary>
        [SerializeField]
        private bool isGrounded;

        [SerializeField]
        private bool isPaused;

        public LocalSettings localSettings;

        private Rigidbody RigidBody;
        private CapsuleCollider Capsule;
        /// <summary>
        /// Last pitch passed to RotateView, fed back to the rotators as their starting pitch.
        /// </summary>
        private float yRotation;
        private Vector3 groundContactNormal;
        /// <summary>
        /// Latched by Update and consumed by the next FixedUpdate.
        /// </summary>
        private bool jump;
        private bool previouslyGrounded;
        /// <summary>
        /// True from the jump impulse until GroundCheck sees a fresh landing.
        /// </summary>
        private bool jumping;
        private Vector2 move;

        public Vector3 Velocity
        {
            get { return RigidBody.velocity; }
        }

        public bool Grounded
        {
            get { return isGrounded; }
        }

        public bool Jumping
        {
            get { return jumping; }
        }

        public bool Running
        {
            get { return movementSettings.Running; }
        }

        // Use this for initialization
        private void Start()
        {
            RigidBody = GetComponent<Rigidbody>();
            Capsule = GetComponent<CapsuleCollider>();
            localSettings = Storage.LocalSettings;
            mouseLook.Initialize(localSettings);
            keyboardRotate.Initialize(localSettings);
        }

        public bool IsPaused
        {
            get { return isPaused; }
        }

        public void Pause()
        {
            if(!isPaused)
            {
                // Passes 0 instead of the stored pitch, together with the current yaw, before
                // pausing.
                Vector2 rotation = mouseLook.Clamped(0, transform.localEulerAngles.y);
                RotateView(rotation);
                isPaused = true;
            }
        }

        public void Resume()
        {
            if(isPaused)
            {
                isPaused = false;
            }
        }

        /// <summary>
        /// Raises the walking and sprint speeds by factor (0.75 gives 175 %) for the given seconds.
        /// </summary>
        public void BoostMovementSpeed(float factor, float seconds)
        {
            StartCoroutine(boostMovementSpeed(1f + factor, seconds));
        }

        private IEnumerator boostMovementSpeed(float multiplier, float seconds)
        {
            movementSettings._ForwardSpeed *= multiplier;
            movementSettings._SprintSpeed *= multiplier;
            yield return new WaitForSeconds(seconds);
            movementSettings._ForwardSpeed /= multiplier;
            movementSettings._SprintSpeed /= multiplier;
        }

        // Update is called once per frame
        private void Update()
        {
            if(isPaused) { return; }
            RotateViewKeyboard();

            // Latched so that the press survives until the next FixedUpdate, which may not run in
            // the same frame.
            if (InputProvider.Instance.GetButtonDown("Jump") && !jump)
            {
                jump = true;
            }
        }

        private void FixedUpdate()
        {
            if(isPaused) { return; }
            
            GroundCheck();
            Vector2 move = GetMoveInput();

            // Moves only with input, and in the air only when airControl is set.
            if (move.x != 0 || move.y != 0)
            {
                if (advancedSettings.airControl || isGrounded)
                {
                    Vector3 direction = _camera.transform.forward * move.y + _camera.transform.right * move.x;
                    // project the direction along the ground plane
                    direction = Vector3.ProjectOnPlane(direction, groundContactNormal).normalized;
                    // A unit direction scaled by a target speed of 8 gives an impulse of length 8,
                    // which SlopeMultiplier scales further.
                    direction.x *= movementSettings.CurrentTargetSpeed;
                    direction.z *= movementSettings.CurrentTargetSpeed;
                    direction.y *= movementSettings.CurrentTargetSpeed;

                    // The squared comparison avoids a square root. With a target of 8, impulses
                    // stop once the squared speed reaches 64, which caps how fast input alone can
                    // accelerate the body.
                    if (RigidBody.velocity.sqrMagnitude <
                            (movementSettings.CurrentTargetSpeed * movementSettings.CurrentTargetSpeed))
                    {
                        RigidBody.AddForce(direction * SlopeMultiplier(), ForceMode.Impulse);
                    }
                }
            }

            if (isGrounded)
            {
                // Drag of 5 on the ground slows the body once input stops. Drag is zero in the air
                // and on the jump step, so jumps and falls are not damped.
                RigidBody.drag = 5f;

                if (jump)
                {
                    RigidBody.drag = 0f;
                    // Vertical speed is zeroed first, so every jump starts from the same upward
                    // speed whatever the body was doing before.
                    RigidBody.velocity = new Vector3(RigidBody.velocity.x, 0f, RigidBody.velocity.z);
                    RigidBody.AddForce(new Vector3(0f, movementSettings.JumpForce, 0f), ForceMode.Impulse);
                    jumping = true;
                }

                // When the body is idle on the ground and under 1 unit per second, it is put to
                // sleep so that it stops drifting.
                if (!jumping && move.x == 0 && move.y == 0)
                {
                    if (RigidBody.velocity.magnitude < 1f)
                    {
                        RigidBody.Sleep();
                    }
                }
            }
            else
            {
                RigidBody.drag = 0f;

                // Applies only on the first airborne step after walking off ground, not after a
                // jump.
                if (previouslyGrounded && !jumping)
                {
                    StickToGroundHelper();
                }
            }

            // Cleared on every step, so a jump pressed while airborne is discarded.
            jump = false;
        }

        private float SlopeMultiplier()
        {
            // Vector3.Angle gives 0 to 180 degrees between the ground normal and up. The default
            // curve gives 1 on flat ground, 0.5 at 45 degrees and 0 at 90, so steeper slopes get
            // weaker pushes.
            float angle = Vector3.Angle(groundContactNormal, Vector3.up);
            return movementSettings.SlopeCurveModifier.Evaluate(angle);
        }

        private void StickToGroundHelper()
        {
            RaycastHit hitInfo;
            // Casts farther than GroundCheck: with height 2, radius 0.5 and the default 0.5 extra,
            // the distance is 0.5 + 0.5 = 1.0.
            if (Physics.SphereCast(transform.position, Capsule.radius, Vector3.down, out hitInfo,
                    ((Capsule.height / 2f) - Capsule.radius) +
                    advancedSettings.stickToGroundHelperDistance))
            {
                // On a surface under 85 degrees the velocity is projected onto that surface. This
                // removes the part that leads away from it, so the body follows a downward slope
                // instead of leaving it.
                if (Mathf.Abs(Vector3.Angle(hitInfo.normal, Vector3.up)) < 85f)
                {
                    RigidBody.velocity = Vector3.ProjectOnPlane(RigidBody.velocity, hitInfo.normal);
                }
            }
        }


        private Vector2 GetMoveInput()
        {
            // The target speed is chosen on every physics step, so holding Fire1 switches to
            // sprint speed at once.
            movementSettings.UpdateDesiredTargetSpeed();
            // The move sensitivity (0 to 1) scales it from half to one and a half; the default 0.5 keeps it.
            movementSettings.CurrentTargetSpeed *= 0.5f + localSettings.MoveSensitivity;

            move.x = InputProvider.Instance.GetAxis("Horizontal");
            move.y = InputProvider.Instance.GetAxis("Vertical");

            return move;
        }

        private void RotateViewMouse()
        {
            // get the rotation before it's changed
            Vector2 rotation = mouseLook.Clamped(yRotation, transform.localEulerAngles.y);
            RotateView(rotation);
        }

        private void RotateViewKeyboard()
        {
            // get the rotation before it's changed
            Vector2 rotation = keyboardRotate.Clamped(yRotation, transform.localEulerAngles.y);
            RotateView(rotation);
        }

        /// <summary>
        /// mouseInput.x is the body yaw and mouseInput.y the pitch. The camera gets the negated
        /// pitch, so a positive y looks up.
        /// </summary>
        private void RotateView(Vector2 mouseInput)
        {
            float oldYRotation = transform.eulerAngles.y;

            _camera.transform.localEulerAngles =
                new Vector3(-mouseInput.y,
                    _camera.transform.localEulerAngles.y, _camera.transform.localEulerAngles.z);

            yRotation = mouseInput.y;
            transform.localEulerAngles = new Vector3(0, mouseInput.x, 0);

            // The velocity is rotated by the same yaw change: turning 90 degrees while moving
            // forward at 5 keeps a speed of 5 along the new facing.
            if (isGrounded || advancedSettings.airControl)
            {
                // Rotate the rigidbody velocity to match the new direction that the character is looking
                Quaternion velRotation = Quaternion.AngleAxis(transform.eulerAngles.y - oldYRotation, Vector3.up);
                RigidBody.velocity = velRotation * RigidBody.velocity;
            }
        }

        private void GroundCheck()
        {
            // Keeps the previous state so that landing and leaving the ground can be detected.
            previouslyGrounded = isGrounded;
            RaycastHit hitInfo;
            // With height 2, radius 0.5 and groundCheckDistance 0.01, the cast reaches 0.51, so
            // ground up to 0.01 below the capsule bottom counts.
            if (Physics.SphereCast(transform.position, Capsule.radius, Vector3.down, out hitInfo,
                    ((Capsule.height / 2f) - Capsule.radius) + advancedSettings.groundCheckDistance))
            {
                isGrounded = true;
                groundContactNormal = hitInfo.normal;
            }
            else
            {
                isGrounded = false;
                groundContactNormal = Vector3.up;
            }

            // jumping ends only on an air-to-ground transition; still being grounded on the
            // takeoff step does not clear it.
            if (!previouslyGrounded && isGrounded && jumping)
            {
                jumping = false;
            }
        }

        [Serializable]
        public class AdvancedSettings
        {
            /// <summary>
            /// airControl allows steering and velocity rotation while airborne. The two distances
            /// extend the ground and stick-to-ground sphere casts past the capsule's lower
            /// hemisphere.
            /// </summary>
            public bool airControl;
            public float groundCheckDistance = 0.01f;
            public float stickToGroundHelperDistance = 0.5f;
            public float slowDownRate = 20f;
        }
    }
}

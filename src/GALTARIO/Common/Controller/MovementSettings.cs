/*
 * The speeds and jump force of a rigidbody character, read by FirstPersonController and
 * MechCharacterController. Setting a speed sets its base value; reading it gives that value times
 * the matching skill multiplier when skill properties are set.
 */
using System;
using UnityEngine;
using GALTARIO.Game.Skill;

namespace GALTARIO.Common.Controller
{
    [Serializable]
    public class MovementSettings
    {
        /// <summary>
        /// When set, every speed and the jump force below are multiplied by the matching skill
        /// multiplier; a ForwardSpeedMultiplier of 1.5 turns 8 into 12.
        /// </summary>
        public ISkillProperties skillProperties;
        private bool running;

        public float _ForwardSpeed = 8.0f;   // Speed when walking forward
        public float _BackwardSpeed = 4.0f;  // Speed when walking backwards
        public float _StrafeSpeed = 4.0f;    // Speed when walking sideways
        public float _SprintSpeed = 10.0f;   // Speed when sprinting
        public float _JumpForce = 30f;
        /// <summary>
        /// Maps the slope angle to an impulse multiplier, read by SlopeMultiplier.
        /// </summary>
        public AnimationCurve SlopeCurveModifier = new AnimationCurve(new Keyframe(-90f, 1.0f), new Keyframe(0f, 1.0f),
                new Keyframe(90.0f, 0.0f));
        /// <summary>
        /// UpdateDesiredTargetSpeed overwrites this on every physics step, so the stored value
        /// matters only before the first step.
        /// </summary>
        [HideInInspector] public float CurrentTargetSpeed = 8f;

        public float ForwardSpeed
        {
            get { return (skillProperties == null ? _ForwardSpeed : skillProperties.ForwardSpeedMultiplier * _ForwardSpeed); }
            set { _ForwardSpeed = value; }
        }

        public float BackwardSpeed
        {
            get { return (skillProperties == null ? _BackwardSpeed : skillProperties.BackwardSpeedMultiplier * _BackwardSpeed); }
            set { _BackwardSpeed = value; }
        }

        public float StrafeSpeed
        {
            get { return (skillProperties == null ? _StrafeSpeed : skillProperties.StrafeSpeedMultiplier * _StrafeSpeed); }
            set { _StrafeSpeed = value; }
        }

        public float SprintSpeed
        {
            get { return (skillProperties == null ? _SprintSpeed : skillProperties.SprintSpeedMultiplier * _SprintSpeed); }
            set { _SprintSpeed = value; }
        }

        public float JumpForce
        {
            get { return (skillProperties == null ? _JumpForce : skillProperties.JumpForceMultiplier * _JumpForce); }
            set { _JumpForce = value; }
        }

        public void UpdateDesiredTargetSpeed()
        {
            // Fire1 selects sprint; otherwise ForwardSpeed is the target whatever the move
            // direction.
            if (InputProvider.Instance.GetButton("Fire1"))
            {
                CurrentTargetSpeed = SprintSpeed;
                running = true;
            }
            else
            {
                CurrentTargetSpeed = ForwardSpeed;
                running = false;
            }
        }

        public bool Running
        {
            get { return running; }
        }

        public override string ToString()
        {
            // Lists the effective values; the ending reads "NO mods" when no skill properties
            // are set.
            return string.Format("Forward={0} Backward={1} Strafe={2} Sprint={3} Jump={4} {5}mods",
                ForwardSpeed, BackwardSpeed, StrafeSpeed, SprintSpeed, JumpForce,
                skillProperties == null ? "NO " : string.Empty);
        }
    }
}

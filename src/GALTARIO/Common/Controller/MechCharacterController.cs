/*
 * The local player's mech controller: the rigidbody movement of FirstPersonController, with the
 * movement settings that the mech's model fills in, and an event telling listeners when the mech
 * starts walking forward or backward or stops.
 */
using System;
using Testing.FPS;

namespace GALTARIO.Common.Controller
{
    public class MechCharacterController : FirstPersonController
    {
        public event Action<MoveDir> moveDirChanged;

        private MoveDir moveDir = MoveDir.STOPPED;

        public MovementSettings MoveSettings
        {
            get { return movementSettings; }
        }

        /// <summary>
        /// Called whenever play starts or stops: the mech counts as standing until new input
        /// arrives.
        /// </summary>
        public void Init()
        {
            setMoveDir(MoveDir.STOPPED);
        }

        private void LateUpdate()
        {
            float forward = IsPaused ? 0f : InputProvider.Instance.GetAxis("Vertical");
            setMoveDir(forward > 0f ? MoveDir.FORWARD : (forward < 0f ? MoveDir.BACKWARD : MoveDir.STOPPED));
        }

        private void setMoveDir(MoveDir newMoveDir)
        {
            if (moveDir != newMoveDir)
            {
                moveDir = newMoveDir;
                if (moveDirChanged != null)
                {
                    moveDirChanged(newMoveDir);
                }
            }
        }
    }
}

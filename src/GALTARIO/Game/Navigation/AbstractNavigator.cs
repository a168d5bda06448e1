/*
 * Holds the rigidbody, the current move state and a direction of 1, 0 or -1 that subclasses drive.
 * Subclasses must implement updateNavigatorState, while initNavigator and setNavigatorState do
 * nothing unless overridden.
 */
using UnityEngine;
using GALTARIO.Common.Unity;

namespace GALTARIO.Game.Navigation
{
    public abstract class AbstractNavigator : MonoBehaviourEx
    {
        public const int FORWARD = 1;
        public const int STOPPED = 0;
        public const int BACKWARD = -1;

        /// <summary>
        /// All bits set, so as a layer mask it matches every layer.
        /// </summary>
        protected const int passableMask = -1;

        [SerializeField]
        protected float minMovement = 0.1f;
        [Header("Config")]
        [SerializeField] protected Rigidbody myRigidbody;

        [SerializeField] protected MoveState moveState;
        [SerializeField] protected int moveDirection;
        [Header("Live data")]
        public bool isKinematic;

        public MoveState getMoveState()
        {
            return moveState;
        }

        public int getMoveDirection()
        {
            return moveDirection;
        }

        public virtual void initNavigator()
        {}

        public abstract void updateNavigatorState();

        /// <summary>
        /// The parameter hides the field of the same name; this base version leaves the field
        /// unchanged.
        /// </summary>
        public virtual void setNavigatorState(int moveDirection)
        {}
    }
}

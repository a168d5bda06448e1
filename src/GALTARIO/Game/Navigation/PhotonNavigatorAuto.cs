/*
 * Navigator state is set through setNavigatorState, and the kinematic flag is copied from the
 * Rigidbody at init. Each update only refreshes the enemy animator controller.
 */
using UnityEngine;
using UnityEngine.Assertions;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Animation;
using GALTARIO.Util;

namespace GALTARIO.Game.Navigation
{
	public class PhotonNavigatorAuto : AbstractNavigator
	{
		public EnemyAnimatorController animatorController;

		override public void initNavigator()
		{
			base.initNavigator();
			myRigidbody = GetComponent<Rigidbody>();
			// Read once here, so later changes to the Rigidbody are not mirrored.
			isKinematic = myRigidbody.isKinematic;
			moveState = MoveState.Stopped;
			animatorController = GetComponent<EnemyAnimatorController>();
		}

		override public void updateNavigatorState()
		{
			animatorController.updateAnimatorState();
		}

        public override void setNavigatorState(int moveDirection)
        {
			_setMoveDirection(moveDirection);
		}

		void _setMoveDirection(int moveDirection)
		{
			// A repeated value is ignored. A 2 after a 1 stores 2, but the state stays Following.
			if (this.moveDirection != moveDirection)
			{
				this.moveDirection = moveDirection;
				if (moveDirection > 0)
				{
					if (moveState != MoveState.Following)
					{
						moveState = MoveState.Following;
					}
				}
				else if (moveDirection < 0)
				{
					if (moveState != MoveState.Fleeing)
					{
						moveState = MoveState.Fleeing;
					}
				}
				else if (moveState != MoveState.Stopped)
				{
					moveState = MoveState.Stopped;
				}
			}
		}
	}
}

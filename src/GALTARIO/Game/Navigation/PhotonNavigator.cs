/*
 * A navigator whose state is set only from outside: by the controller's move-direction event when
 * a MechCharacterController is present, or by setNavigatorState. Init sets isKinematic and starts
 * Stopped with direction 0, and updateNavigatorState does nothing.
 */
using UnityEngine;
using UnityEngine.Assertions;
using GALTARIO.Common.Controller;
using GALTARIO.Game.Actor;
using GALTARIO.Util;

namespace GALTARIO.Game.Navigation
{
	public class PhotonNavigator : AbstractNavigator
	{
		[SerializeField]
		MechCharacterController controller = null;

		override public void initNavigator()
		{
			base.initNavigator();

			// non-playable character
			isKinematic = true;
			moveState = MoveState.Stopped;
			moveDirection = 0;

			controller = GetComponent<MechCharacterController>();
			if (controller != null)
			{
				controller.moveDirChanged += moveDirChanged;
			}
		}

		/// <summary>
		/// Forward maps to direction 1 and Following, backward to -1 and Fleeing, and anything else
		/// to 0 and Stopped.
		/// </summary>
		private void moveDirChanged(MoveDir moveDir)
		{
			switch (moveDir)
			{
				case MoveDir.FORWARD:
					moveDirection = 1;
					moveState = MoveState.Following;
					break;
				case MoveDir.BACKWARD:
					moveDirection = -1;
					moveState = MoveState.Fleeing;
					break;
				default:
					moveDirection = 0;
					moveState = MoveState.Stopped;
					break;
			}
		}

		override public void updateNavigatorState()
		{
		}

		public override void setNavigatorState(int moveDirection)
		{
			this.moveDirection = moveDirection;
			_updateState();
		}

		/// <summary>
		/// Only the sign counts: 3 gives Following, -2 gives Fleeing and 0 gives Stopped.
		/// </summary>
		void _updateState()
		{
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

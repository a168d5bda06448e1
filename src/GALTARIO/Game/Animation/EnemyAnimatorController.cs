/*
 * Mirrors a navigator's move state onto two animator bool parameters: Following sets the forward
 * bool, Fleeing the backward bool, and any other state clears both. updateAnimatorState acts only
 * when the state differs from the last one seen. initComponents must run first to hash the
 * parameter names; until then no parameter is written, and an empty name disables its parameter.
 */
using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Navigation;
using GALTARIO.Util;

namespace GALTARIO.Game.Animation
{
	public class EnemyAnimatorController : MonoBehaviourEx
	{
		static Logger logger = LogManager.GetCurrentClassLogger ();
    
		public AbstractNavigator navigator;
		public Animator animator;

		public bool isIdle;

		[Header("Walking forward")]
		public string animWalkForwardStateName = "walkForward";
		bool canWalkForward;
		public bool isWalkingForward;

		[Header("Walking backward")]
		public string animWalkBackwardStateName = "walkBackward";
		bool canWalkBackward;
		public bool isWalkingBackward;

		int animWalkForwardHash;
		int animWalkBackwardHash;

		/// <summary>
		/// Starts as Stopped, so a navigator that is stopped from the outset causes no transition,
		/// and isIdle stays false until some change.
		/// </summary>
		MoveState curMoveState = MoveState.Stopped;



		public void initComponents ()
		{
			checkAnimator ();
		}


		public void updateAnimatorState ()
		{
			if (curMoveState != navigator.getMoveState ())
			{
				logger.Log ("Change state {0} {1} -> {2}", this, curMoveState, navigator.getMoveState ());
				curMoveState = navigator.getMoveState ();
				switch (curMoveState)
				{
				case MoveState.Following:
					if (!isWalkingForward)
						follow ();
					break;
				case MoveState.Fleeing:
					if (!isWalkingBackward)
						fleee ();
					break;
				default :
					if (!isIdle)
						idle ();
					break;
				}
			}
		}

		void follow ()
		{
			if (canWalkBackward)
			{
				// The opposite bool is cleared only if the animator reports it as set.
				if (animator.GetBool (animWalkBackwardHash))
				{
					isWalkingBackward = false;
					animator.SetBool (animWalkBackwardHash, isWalkingBackward);
				}
			}

			if (canWalkForward)
			{
				isWalkingForward = true;
				animator.SetBool (animWalkForwardHash, isWalkingForward);
			}
			isIdle = false;
		}

		void fleee ()
		{
			if (canWalkForward)
			{
				if (animator.GetBool (animWalkForwardHash))
				{
					isWalkingForward = false;
					animator.SetBool (animWalkForwardHash, isWalkingForward);
				}
			}
		
			if (canWalkBackward)
			{
				isWalkingBackward = true;
				animator.SetBool (animWalkBackwardHash, isWalkingBackward);
			}
			isIdle = false;
		}

		void idle ()
		{
			if (canWalkForward)
			{
				if (animator.GetBool (animWalkForwardHash))
				{
					isWalkingForward = false;
					animator.SetBool (animWalkForwardHash, isWalkingForward);
				}
			}
			if (canWalkBackward)
			{
				if (animator.GetBool (animWalkBackwardHash))
				{
					isWalkingBackward = false;
					animator.SetBool (animWalkBackwardHash, isWalkingBackward);
				}
			}
			isIdle = true;
		}

		void checkAnimator ()
		{
			canWalkForward = !string.IsNullOrEmpty (animWalkForwardStateName);
			animWalkForwardHash = Animator.StringToHash (animWalkForwardStateName);

			canWalkBackward = !string.IsNullOrEmpty (animWalkBackwardStateName);
			animWalkBackwardHash = Animator.StringToHash (animWalkBackwardStateName);

			logger.Log ("checkAnimator {0} canWalkForward={1} canWalkBackward{2}", this, canWalkForward, canWalkBackward);
		}


		public override string ToString ()
		{
			// Hex of the absolute hash code, followed by the current animation flag.
			return string.Format ("{0:X}:{1}", System.Math.Abs (GetHashCode ()), isWalkingForward ? "forward" : (isWalkingBackward ? "backward" : (isIdle ? "idle" : "unk")));
		}
	}
}

/*
 * Drives a visible model after the agent-steered navigator transform. Each update runs the base
 * state logic, then eases the model toward the navigator and turns it toward its own motion. The
 * NavMeshObstacle is on only while Stopped, when the base has disabled the agent.
 */
using UnityEngine;
using UnityEngine.Assertions;
using GALTARIO.Common.Controller;
using GALTARIO.Game.Actor;
using GALTARIO.Util;

namespace GALTARIO.Game.Navigation
{
	public class NavMeshNavigatorProxy: NavMeshNavigator
	{
		[Header("NavMeshNavigatorProxy")]
		public Transform model;
		public NavMeshObstacle obstacle;

		Vector3 prevModelPos;

		override public void initNavigator()
		{
			base.initNavigator();
			obstacle = navigator.GetComponent<NavMeshObstacle>();
			prevModelPos = model.position;
		}

		override public void updateNavigatorState()
		{
			base.updateNavigatorState();

			// Lerp closes deltaTime * positionTrackSpeed of the gap each frame, for example 0.02 *
			// 2 = 4%.
			model.position = Vector3.Lerp(model.position, navigator.position, Time.deltaTime * positionTrackSpeed);

            Vector3 dir = flattenY(model.position - prevModelPos);
            // When the model has barely moved, it turns toward the navigator's facing instead,
            // which avoids calling LookRotation on a near-zero vector.
            if (dir.sqrMagnitude > Vector3.kEpsilon)
            {
                model.rotation = Quaternion.Lerp(model.rotation, Quaternion.LookRotation(dir), Time.deltaTime * rotationTrackSpeed);
            }
            else
            {
                model.rotation = Quaternion.Lerp(model.rotation, Quaternion.LookRotation(navigator.forward), Time.deltaTime * rotationTrackSpeed);
            }

            prevModelPos = model.position;
		}

		protected override void setFollowing()
		{
			base.setFollowing();
			obstacle.enabled = false;
		}

		protected override void setStopped()
		{
			base.setStopped();
			obstacle.enabled = true;
		}

		protected override void setFleeing()
		{
			base.setFleeing();
			obstacle.enabled = false;
		}
	}
}

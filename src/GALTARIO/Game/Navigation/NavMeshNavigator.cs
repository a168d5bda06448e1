/*
 * Moves an agent-steered transform relative to a target point through three states picked from
 * targetDistance, which is set from outside and read on each updateNavigatorState call. Following
 * routes the agent to the target once it has moved enough, Stopped turns the navigator in place to
 * face the target, and Fleeing routes the agent to a point away from the target while facing it.
 * Separate enter and leave thresholds keep distances near one threshold from flipping the state
 * every frame. initNavigator must run first, because it resolves the agent and the target point
 * that every later call uses.
 */
using UnityEngine;

using GALTARIO.Util;
using GALTARIO.Game.Actor;

namespace GALTARIO.Game.Navigation
{
	public class NavMeshNavigator : AbstractNavigator
	{
		/// <summary>
		/// Defaults in world units: Following stops under 20 and flees under 15; Stopped flees
		/// under 10 and follows again at 25 or more; Fleeing stops at 15 or more.
		/// </summary>
		[Header("NavMeshNavigator")]
		public float fleeingTolerance = 10f;
		public float fleeingDistance = 15f;
		public float stoppingDistance = 20f;
		public float stoppingTolerance = 25f;
		public float positionTrackSpeed = 2;
		public float rotationTrackSpeed = 1f;
		public float minTrackDelta = 1f;
		public Transform navigator;

		[Header("Live data")]
		public NavMeshAgent agent;
		public BaseActor player;
		public Transform NavigationPoint;

		public float targetDistance;

		protected Vector3 prevPlayerPos;
		protected float curTrackDelta;
		float distance2target;

		static Logger logger = LogManager.GetCurrentClassLogger();

		override public void initNavigator()
		{
			base.initNavigator();
			// A distance of 0 sends the agent all the way to each destination; stopping comes from
			// the state thresholds instead.
			agent = navigator.GetComponent<NavMeshAgent>();
			agent.stoppingDistance = 0f;
			// Falls back to a GameActor's NavigationPoint, then to the player's own transform.
			if (NavigationPoint == null)
			{
				GameActor gActor = player as GameActor;
				if (gActor != null)
				{
					NavigationPoint = gActor.NavigationPoint;
				}
			}

			if (NavigationPoint == null)
			{
				NavigationPoint = player.GetComponent<Transform>();
			}

			setFollowing();
			prevPlayerPos = navigator.transform.position;
		}

		override public void updateNavigatorState()
		{
			distance2target = targetDistance;

			if (moveState == MoveState.Following)
			{
				if (targetDistance < fleeingDistance)
				{
					setFleeing();
				}
				else if (targetDistance < stoppingDistance)
				{
					setStopped();
				}
				else if (NavigationPoint.hasChanged)
				{
					// Resetting hasChanged means the next check waits for another move. A 0.8 unit
					// move gives a squared delta of 0.64, under the default 1, so no new path is
					// set.
					NavigationPoint.hasChanged = false;
					curTrackDelta = (prevPlayerPos - NavigationPoint.position).sqrMagnitude;
					if (curTrackDelta > minTrackDelta)
					{
						prevPlayerPos = NavigationPoint.position;
						agent.SetDestination(prevPlayerPos);
					}
				}
			}
			else if (moveState == MoveState.Stopped)
			{
				if (targetDistance < fleeingTolerance)
				{
					setFleeing();
				}
				else if (targetDistance < stoppingTolerance)
				{
					Vector3 direction = flattenY(NavigationPoint.position - navigator.position);
                    navigator.rotation =  Quaternion.Lerp(navigator.rotation, Quaternion.LookRotation(direction), Time.deltaTime * rotationTrackSpeed);
				}
				else
				{
					// Past stoppingTolerance: switch to following and route to the target's
					// current position at once.
					setFollowing();
					prevPlayerPos = NavigationPoint.position;
					agent.SetDestination(prevPlayerPos);
				}
			}
			else if (moveState == MoveState.Fleeing)
			{
				if (targetDistance < fleeingDistance)
				{
					tryFlee();

					Vector3 direction = flattenY(NavigationPoint.position - navigator.position);
                     
                    navigator.rotation =  Quaternion.Lerp(navigator.rotation, Quaternion.LookRotation(direction), Time.deltaTime * rotationTrackSpeed);
				}
				else
				{
					setStopped();
				}
			}
		}

        /// <summary>
        /// agent.updateRotation serves as a flag: true means no flee destination has been issued
        /// since the last Following or Stopped entry, and both of those entries reset it. The first
        /// call sets a destination and clears the flag, so the manual facing in Fleeing is not
        /// overridden. Later calls refresh the destination once a path exists and otherwise only
        /// log.
        /// </summary>
        private void tryFlee ()
        {
            if(agent.updateRotation)
            {
                Vector3 safeFleePos = calculateFLeePosition();
                agent.SetDestination(safeFleePos);
                prevPlayerPos = NavigationPoint.position;
                agent.updateRotation = false;
            }
            else if(agent.hasPath)
            {
                recalculateFleePosition();
            }
			else if (agent.pathPending)
			{
				logger.Log("wait, calculating flee path");
			}
			else
			{
				logger.Log("wait for flee path");
			}
        }

        /// <summary>
        /// Aims stoppingDistance ahead on the line from the target through the navigator. Without a
        /// path it tries points shifted along world X, right then left, in steps of minTrackDelta
        /// (1 to 19 units with defaults), then the same shifts around the navigator itself. If all
        /// of these fail it still returns the ideal point.
        /// </summary>
        private Vector3 calculateFLeePosition()
        {
            Vector3 direction = (navigator.position - NavigationPoint.position).normalized;
            Ray rayFromPlayerPos = new Ray(navigator.position, direction);

            Vector3 idealPos = rayFromPlayerPos.GetPoint(stoppingDistance);

            NavMeshPath path = new NavMeshPath();
            bool pathFound = NavMesh.CalculatePath(navigator.position, idealPos, NavMesh.AllAreas, path);
            Vector3 fleePos = idealPos;

			if (!pathFound)
			{
				for (int tryI = (int)(stoppingDistance), _try = 1; _try < tryI; _try++)
				{
					float delta = _try * minTrackDelta;
					Vector3 tryPos;

					tryPos = idealPos + Vector3.right * delta;
					pathFound = NavMesh.CalculatePath(navigator.position, tryPos, NavMesh.AllAreas, path);
					Debug.DrawLine(navigator.position, tryPos, Color.blue, .2f);
					if (pathFound)
					{
						fleePos = tryPos;
						break;
					}

					tryPos = idealPos + Vector3.left * delta;
					pathFound = NavMesh.CalculatePath(navigator.position, tryPos, NavMesh.AllAreas, path);
					Debug.DrawLine(navigator.position, tryPos, Color.blue, .2f);
					if (pathFound)
					{
						fleePos = tryPos;
						break;
					}
				}
			}

			if (!pathFound)
			{
				for (int tryI = (int)(stoppingDistance), _try = 1; _try < tryI; _try++)
				{
					float delta = _try * minTrackDelta;
					Vector3 tryPos = navigator.position + Vector3.right * delta;

					pathFound = NavMesh.CalculatePath(navigator.position, tryPos, NavMesh.AllAreas, path);
					Debug.DrawLine(navigator.position, tryPos, Color.blue, .2f);
					if (pathFound)
					{
						fleePos = tryPos;
						break;
					}

					tryPos = navigator.position + Vector3.left * delta;
					pathFound = NavMesh.CalculatePath(navigator.position, tryPos, NavMesh.AllAreas, path);
					Debug.DrawLine(navigator.position, tryPos, Color.blue, .2f);
					if (pathFound)
					{
						fleePos = tryPos;
						break;
					}
				}
			}

            return fleePos;
        }

        private void recalculateFleePosition()
        {
            // Straight-line distance to the destination, not the remaining path length.
            float remainingDistance = Vector3.Distance(navigator.position, agent.destination);

            if (NavigationPoint.hasChanged)
            {
                NavigationPoint.hasChanged = false;
                curTrackDelta = (prevPlayerPos - NavigationPoint.position).sqrMagnitude;
                if (curTrackDelta > minTrackDelta)
                {
                    prevPlayerPos = NavigationPoint.position;
                    agent.SetDestination(this.calculateFLeePosition());
                    return;
                }
            }

            // Within the larger of agent radius and minTrackDelta (for example 1 unit when the
            // radius is 0.5), a new flee point is picked.
            if (remainingDistance < Mathf.Max(agent.radius, minTrackDelta))
            {
                // calculate another point to run
                prevPlayerPos = NavigationPoint.position;
                agent.SetDestination(this.calculateFLeePosition());
                return;
            }
        }

        protected virtual void setFollowing()
		{
			logger.Log("Change state {0} -> {1} dist={2:0.0}", moveState, MoveState.Following, distance2target);
			moveState = MoveState.Following;
			agent.enabled = true;

			if (!agent.updateRotation)
			{
				agent.updateRotation = true;
			}
		}

		protected virtual void setStopped()
		{
			logger.Log("Change state {0} -> {1} dist={2:0.0}", moveState, MoveState.Stopped, distance2target);
			moveState = MoveState.Stopped;
			agent.ResetPath();
			// With no path and the agent disabled, only the Stopped rotation moves the navigator.
			agent.enabled = false;

			if (!agent.updateRotation)
			{
				agent.updateRotation = true;
			}
		}

		protected virtual void setFleeing()
		{
			logger.Log("Change state {0} -> {1} dist={2:0.0}", moveState, MoveState.Fleeing, distance2target);
			// updateRotation is left alone so tryFlee can tell whether a flee destination was
			// already issued.
			moveState = MoveState.Fleeing;
			agent.enabled = true;
		}

		/// <summary>
		/// Zeroing Y keeps LookRotation headings about the vertical axis only.
		/// </summary>
		protected Vector3 flattenY(Vector3 vector)
		{
			vector.y = 0;
			return vector;
		}
	}
}

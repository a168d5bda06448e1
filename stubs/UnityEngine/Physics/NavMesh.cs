// Stand-in for the Unity engine: NavMesh, NavMeshPath, NavMeshAgent, NavMeshObstacle (plain: a path is the straight line on the agent's level).

namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public partial class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public static partial class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// This always gives a complete two-corner straight line and ignores areaMask, while Unity
        /// searches the baked NavMesh and can return false or a partial path.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    public partial class NavMeshObstacle : Behaviour
    {
    }

    public partial class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float acceleration = 8f;
        public float stoppingDistance;
        public float radius = 0.5f;
        public bool updateRotation = true;

        Vector3 target;
        bool moving;

        public bool hasPath => moving;
        public bool pathPending => false; // a straight path is ready at once
        public Vector3 velocity { get; set; }
        public Vector3 desiredVelocity { get; private set; }
        public Vector3 destination { get => moving ? target : transform.position; set => SetDestination(value); }
        public Vector3 steeringTarget => destination;

        public bool SetDestination(Vector3 target)
        {
            if (!Placed("SetDestination")) return false;
            this.target = new Vector3(target.x, transform.position.y, target.z);
            moving = true;
            return true;
        }

        public void ResetPath()
        {
            if (Placed("ResetPath")) moving = false;
        }

        bool Placed(string call)
        {
            if (isActiveAndEnabled) return true;
            Debug.LogError("\"" + call + "\" can only be called on an active agent that has been placed on a NavMesh.");
            return false;
        }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);

        internal static void StepAll(float dt)
        {
            foreach (NavMeshAgent a in Object.FindObjectsOfType<NavMeshAgent>()) a.Step(dt);
        }

        // Walks straight to the destination, accelerating up to speed, and stops within stoppingDistance.
        void Step(float dt)
        {
            if (!isActiveAndEnabled) { moving = false; velocity = desiredVelocity = Vector3.zero; return; }
            Transform t = transform;
            Vector3 to = moving ? Flat(target - t.position) : Vector3.zero;
            float left = to.magnitude - stoppingDistance;
            desiredVelocity = moving && left > 0f ? to.normalized * speed : Vector3.zero;
            if (desiredVelocity == Vector3.zero) velocity = Vector3.zero;
            else
            {
                velocity = Vector3.MoveTowards(velocity, desiredVelocity, acceleration * dt);
                if (velocity.magnitude * dt >= left) { t.position += to.normalized * left; velocity = Vector3.zero; }
                else t.position += velocity * dt;
                if (updateRotation && Flat(velocity) != Vector3.zero)
                    t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(Flat(velocity)), angularSpeed * dt);
            }
            // the path ends when the agent stands on its destination
            if (moving && Flat(target - t.position).magnitude < 0.01f) moving = false;
        }
    }
}

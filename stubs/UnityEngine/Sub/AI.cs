// Stand-in for UnityEngine.AI (Unity navigation): no nav mesh is baked, so paths are straight lines and agents walk them directly.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];

        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The whole world counts as walkable: the path is the straight segment from source to target.</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    /// <summary>
    /// Walks straight toward its destination at speed each frame. With updatePosition the transform
    /// follows; without it the agent restarts from the transform's position each frame, so velocity
    /// is the wanted motion of a body that moves by other means.
    /// </summary>
    public sealed class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> moving = new List<NavMeshAgent>();
        const float speed = 3.5f;
        Vector3 position;
        Vector3 target;
        bool placed;
        bool hasPath;
        bool followed = true;

        /// <summary>Setting it restarts the agent from the transform's position.</summary>
        public bool updatePosition
        {
            get { return followed; }
            set
            {
                followed = value;
                placed = false;
            }
        }

        public bool updateRotation { get; set; } = true;

        public Vector3 velocity { get; private set; }

        public bool pathPending
        {
            get { return false; }
        }

        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        Vector3 Position
        {
            get
            {
                if (!placed || !followed)
                    position = transform.position;
                placed = true;
                return position;
            }
        }

        public Vector3 destination
        {
            get { return hasPath ? target : Position; }
            set
            {
                target = value;
                hasPath = true;
                if (!moving.Contains(this))
                    moving.Add(this);
                Engine.FrameStarting -= StepAll;
                Engine.FrameStarting += StepAll;
            }
        }

        public Vector3 steeringTarget
        {
            get { return destination; }
        }

        public NavMeshPath path
        {
            get
            {
                var result = new NavMeshPath();
                if (hasPath)
                    NavMesh.CalculatePath(Position, target, NavMesh.AllAreas, result);
                return result;
            }
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = position = newPosition;
            placed = true;
            hasPath = false;
            velocity = Vector3.zero;
            return true;
        }

        static void StepAll()
        {
            foreach (var agent in moving.ToArray())
            {
                if (agent == null)
                    moving.Remove(agent);
                else if (agent.isActiveAndEnabled)
                    agent.Step(Time.deltaTime);
            }
        }

        void Step(float deltaTime)
        {
            var from = Position;
            var offset = target - from;
            float distance = offset.magnitude;
            if (!hasPath || distance < 1e-4f)
            {
                velocity = Vector3.zero;
                return;
            }
            var direction = offset / distance;
            velocity = direction * speed;
            position = from + direction * Mathf.Min(speed * deltaTime, distance);
            if (followed)
                transform.position = position;
            if (updateRotation && (direction.x != 0f || direction.z != 0f))
                transform.rotation = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.z));
        }
    }
}

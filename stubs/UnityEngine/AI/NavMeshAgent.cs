// Stand-in for UnityEngine.AI.NavMeshAgent (walks straight to its destination at its speed each frame; no navmesh).
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> s_agents = new List<NavMeshAgent>();
        Vector3 m_destination, m_velocity;
        bool m_hasPath, m_isStopped;

        static NavMeshAgent() { EngineLoop.AddUpdateStep(StepAll); }
        internal static void ResetStandIn() { s_agents.Clear(); }

        public NavMeshAgent() { s_agents.Add(this); }

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool updateRotation { get; set; } = true;
        public int areaMask { get; set; } = NavMesh.AllAreas;
        /// <summary>
        /// Always false, because the stub sets the path at once. In Unity, paths are computed over
        /// later frames, so this can be true right after SetDestination.
        /// </summary>
        public bool pathPending => false;
        public bool hasPath => m_hasPath;
        public bool isStopped { get { return m_isStopped; } set { m_isStopped = value; } }
        public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; } }

        public Vector3 destination { get { return m_hasPath ? m_destination : transform.position; } set { SetDestination(value); } }
        public Vector3 steeringTarget => destination;
        public float remainingDistance => m_hasPath ? Vector3.Distance(transform.position, m_destination) : 0f;
        public Vector3 desiredVelocity
        {
            get
            {
                if (!isActiveAndEnabled || !m_hasPath || m_isStopped) return Vector3.zero;
                Vector3 toGo = m_destination - transform.position;
                return toGo.magnitude <= stoppingDistance ? Vector3.zero : toGo.normalized * speed;
            }
        }

        public NavMeshPath path
        {
            get
            {
                var p = new NavMeshPath();
                if (m_hasPath) NavMesh.CalculatePath(transform.position, m_destination, areaMask, p);
                return p;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_destination = target;
            m_hasPath = true;
            return true;
        }
        public void ResetPath() { m_hasPath = false; }
        // A disabled agent leaves the navmesh and forgets its path, as in Unity.
        internal override void OnEnabledChanged(bool value) { if (!value) { m_hasPath = false; m_velocity = Vector3.zero; } }
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) { return NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path); }

        static void StepAll()
        {
            s_agents.RemoveAll(a => !IsAlive(a));
            foreach (NavMeshAgent agent in s_agents.ToArray()) agent.Walk(Time.deltaTime);
        }

        // One frame of walking: straight toward the destination, stopping once within stoppingDistance.
        void Walk(float dt)
        {
            if (!IsAlive(this)) return;
            if (!isActiveAndEnabled) { m_hasPath = false; m_velocity = Vector3.zero; return; }
            Vector3 position = transform.position;
            if (!m_hasPath || m_isStopped || dt <= 0f || Vector3.Distance(position, m_destination) <= stoppingDistance)
            {
                m_velocity = Vector3.zero;
                return;
            }
            // The agent moves at full speed from its first frame and stops dead; acceleration is
            // ignored. Unity speeds the agent up and slows it down by acceleration.
            Vector3 next = Vector3.MoveTowards(position, m_destination, speed * dt);
            Vector3 move = next - position;
            transform.position = next;
            m_velocity = move / dt;
            Vector3 facing = new Vector3(move.x, 0f, move.z);
            if (updateRotation && facing.sqrMagnitude > 1e-10f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(facing), angularSpeed * dt);
        }
    }
}

// Stand-in for Unity's UnityEngine.AI.NavMeshAgent: walks its transform in a straight line to the destination at `speed`, facing the way it walks; there is no navigation mesh.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public int avoidancePriority = 50;

        private Vector3 m_Destination;
        private bool m_HasPath;
        private Vector3 m_Velocity;

        public bool hasPath => m_HasPath;
        public Vector3 velocity => m_Velocity;
        // The straight path is known at once, so a path is never pending.
        public bool pathPending => false;

        /// <summary>Only an enabled agent on an active object takes a destination, as in Unity.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        void Update()
        {
            if (!m_HasPath) return;

            Vector3 offset = m_Destination - transform.position;
            float distance = offset.magnitude;
            float step = speed * Time.deltaTime;
            if (distance <= step)
            {
                // Arrived: the path is cleared and the agent stands still.
                transform.position = m_Destination;
                m_HasPath = false;
                m_Velocity = Vector3.zero;
                return;
            }

            Vector3 direction = offset / distance;
            transform.position = transform.position + direction * step;
            m_Velocity = direction * speed;

            Vector3 facing = new Vector3(direction.x, 0, direction.z);
            if (facing.magnitude > 0.0001f) transform.rotation = Quaternion.LookRotation(facing);
        }

        // A disabled agent loses its path, so turning it back on after a teleport leaves it standing.
        void OnDisable()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }
    }
}

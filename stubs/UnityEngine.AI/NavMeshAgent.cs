// Stand-in for Unity's NavMeshAgent, written for this project (Unity is not available here).
// There is no navigation mesh: the agent moves straight toward its destination at its speed.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        /// <summary>
        /// Acceleration is stored but never read here: the agent moves at full speed from its first
        /// frame, while Unity's agent speeds up and slows down at this rate.
        /// </summary>
        public float acceleration = 8f;
        public float stoppingDistance;
        public bool updatePosition = true, updateRotation = true;
        public bool isStopped;
        public Vector3 velocity;
        public float remainingDistance { get; private set; }
        public bool hasPath { get; private set; }
        Vector3 destinationValue;
        public Vector3 destination { get => destinationValue; set => SetDestination(value); }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            destinationValue = target;
            hasPath = true;
            remainingDistance = Vector3.Distance(transform.position, target);
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
            velocity = Vector3.zero;
            remainingDistance = 0f;
        }

        void Update()
        {
            if (!hasPath) return;
            if (isStopped) { velocity = Vector3.zero; return; }
            Vector3 position = transform.position;
            Vector3 toTarget = destinationValue - position;
            float distance = toTarget.magnitude;
            float dt = Time.deltaTime;
            if (distance <= stoppingDistance)
            {
                remainingDistance = distance;
                velocity = Vector3.zero;
                hasPath = false;
                return;
            }
            float step = Mathf.Min(speed * dt, distance - stoppingDistance);
            Vector3 move = toTarget / distance * step;
            velocity = dt > 0f ? move / dt : Vector3.zero;
            if (updatePosition) transform.position = position + move;
            remainingDistance = distance - step;
            Vector3 flat = new Vector3(toTarget.x, 0f, toTarget.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }

        // A disabled agent leaves the mesh: its path and velocity are gone.
        void OnDisable() { ResetPath(); }
    }
}

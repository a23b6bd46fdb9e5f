// Stand-in for UnityEngine.AI's NavMeshAgent and NavMesh (the engine can't run here): agents walk straight to their destination.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        // The whole world counts as walkable: every point is on the mesh.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float radius = 0.5f;
        public bool updateRotation = true;
        public bool isStopped;

        // Unity reports an unset destination as a vector of infinities. A clone starts without a path.
        [System.NonSerialized]
        private Vector3 m_Destination = new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity);
        [System.NonSerialized]
        private bool m_HasDestination;

        public Vector3 destination
        {
            get { return m_Destination; }
            set { SetDestination(value); }
        }

        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        public float remainingDistance
        {
            get { return m_HasDestination ? (m_Destination - transform.position).magnitude : Mathf.Infinity; }
        }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasDestination = true;
            return true;
        }

        private void Update()
        {
            if (!m_HasDestination || isStopped)
                return;
            Vector3 offset = m_Destination - transform.position;
            float distance = offset.magnitude;
            float step = speed * Time.deltaTime;
            if (step >= distance)
                transform.position = m_Destination;
            else if (step > 0)
                transform.position = transform.position + offset / distance * step;
        }
    }
}

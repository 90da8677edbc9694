// Stand-in for UnityEngine.Rigidbody (forces and gravity change its velocity, which moves its transform each physics step).
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        Vector3 m_velocity, m_pendingAcceleration, m_pendingVelocityChange;
        internal Vector3 m_stepVelocity;

        public Rigidbody() { Physics.Register(this); }

        public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; } }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float invMass = mass > 0f ? 1f / mass : 0f;
            switch (mode)
            {
                case ForceMode.Force: m_pendingAcceleration += force * invMass; break;
                case ForceMode.Acceleration: m_pendingAcceleration += force; break;
                case ForceMode.Impulse: m_pendingVelocityChange += force * invMass; break;
                case ForceMode.VelocityChange: m_pendingVelocityChange += force; break;
            }
        }

        internal bool IsDynamic => !isKinematic;

        // One physics step: pending forces, gravity and drag change the velocity, then the transform moves by it.
        internal void Integrate(float dt)
        {
            if (isKinematic)
            {
                m_pendingAcceleration = m_pendingVelocityChange = Vector3.zero;
                m_stepVelocity = m_velocity;
                return;
            }
            Vector3 v = m_velocity + m_pendingVelocityChange + m_pendingAcceleration * dt;
            if (useGravity) v += Physics.gravity * dt;
            if (drag > 0f) v *= Mathf.Clamp01(1f - drag * dt);
            m_pendingAcceleration = m_pendingVelocityChange = Vector3.zero;
            m_velocity = m_stepVelocity = v;
            transform.position += v * dt;
        }

        // Pushes the body out of a solid collider along the axis of least overlap and drops the velocity into it.
        internal void Separate(Bounds own, Bounds other)
        {
            Vector3 d = other.center - own.center;
            Vector3 overlap = own.extents + other.extents - Physics.Abs(d);
            if (overlap.x <= 0f || overlap.y <= 0f || overlap.z <= 0f) return;
            int axis = overlap.x < overlap.y ? (overlap.x < overlap.z ? 0 : 2) : (overlap.y < overlap.z ? 1 : 2);
            Vector3 push = Vector3.zero;
            push[axis] = d[axis] > 0f ? -overlap[axis] : overlap[axis];
            transform.position += push;
            // Only the velocity into the other collider is zeroed, with no bounce or friction,
            // unlike Unity's solver, which applies the colliders' physics materials.
            if (m_velocity[axis] * push[axis] < 0f) m_velocity[axis] = 0f;
        }
    }
}

// Stand-in for UnityEngine.Collision and ContactPoint (one contact at the middle of the two colliders' overlapping bounds).
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider, float separation)
        {
            this.point = point; this.normal = normal; this.thisCollider = thisCollider; this.otherCollider = otherCollider; this.separation = separation;
        }

        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Collider thisCollider { get; }
        public Collider otherCollider { get; }
        public float separation { get; }
    }

    public class Collision
    {
        internal Collision(Collider self, Collider other, Vector3 relativeVelocity)
        {
            collider = other;
            this.relativeVelocity = relativeVelocity;
            contacts = new ContactPoint[0];
            if (!Object.IsAlive(self) || !Object.IsAlive(other)) return;
            Bounds a = self.bounds, b = other.bounds;
            Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
            Vector3 d = a.center - b.center;
            Vector3 overlap = a.extents + b.extents - Physics.Abs(d);
            int axis = overlap.x < overlap.y ? (overlap.x < overlap.z ? 0 : 2) : (overlap.y < overlap.z ? 1 : 2);
            Vector3 normal = Vector3.zero;
            normal[axis] = d[axis] >= 0f ? 1f : -1f;
            contacts = new[] { new ContactPoint((lo + hi) * 0.5f, normal, self, other, -overlap[axis]) };
        }

        public Collider collider { get; }
        /// <summary>
        /// gameObject and transform come from the hit collider even when a Rigidbody higher up owns
        /// it, unlike Unity, which then gives the Rigidbody's object and transform.
        /// </summary>
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => Object.IsAlive(collider) ? collider.attachedRigidbody : null;
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }
        public int contactCount => contacts.Length;
        public ContactPoint GetContact(int index) { return contacts[index]; }
    }
}

// Stand-in for UnityEngine.Collider, BoxCollider and SphereCollider (world bounds from the transform; no shapes beyond them).
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        bool m_enabled = true;

        protected Collider() { Physics.Register(this); }

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public bool isTrigger { get; set; }
        /// <summary>
        /// Bounds are worked out even when the collider is disabled or its object is inactive,
        /// unlike Unity, which gives an empty box in those cases.
        /// </summary>
        public Bounds bounds => WorldBounds();

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal abstract Bounds WorldBounds();
        internal bool IsLive => Object.IsAlive(this) && m_enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds()
        {
            Vector3 half = size * 0.5f;
            Vector3 ax = transform.TransformVector(new Vector3(half.x, 0f, 0f));
            Vector3 ay = transform.TransformVector(new Vector3(0f, half.y, 0f));
            Vector3 az = transform.TransformVector(new Vector3(0f, 0f, half.z));
            Vector3 extents = Physics.Abs(ax) + Physics.Abs(ay) + Physics.Abs(az);
            return new Bounds(transform.TransformPoint(center), extents * 2f);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = Mathf.Abs(radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
        }
    }
}

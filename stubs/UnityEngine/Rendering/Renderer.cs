// Stand-in for UnityEngine.Renderer, SpriteRenderer and MeshRenderer (keep materials, colours and bounds; draw nothing).
using System.Linq;

namespace UnityEngine
{
    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public class Renderer : Component
    {
        Material[] m_sharedMaterials = new Material[0];
        readonly PropertyTable m_block = new PropertyTable();

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// Kept apart from sortingLayerName here, while in Unity both name the same layer and
        /// setting one changes the other.
        /// </summary>
        public int sortingLayerID { get; set; }
        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_sharedMaterials.Length > 0 ? m_sharedMaterials[0] : null; }
            set { if (m_sharedMaterials.Length == 0) m_sharedMaterials = new Material[1]; m_sharedMaterials[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_sharedMaterials.Clone(); }
            set { m_sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }
        // Reading material(s) gives this renderer its own copies, as Unity does.
        public Material material { get { return m_sharedMaterials.Length > 0 ? Instance(0) : null; } set { sharedMaterial = value; } }
        public Material[] materials
        {
            get { for (int i = 0; i < m_sharedMaterials.Length; i++) Instance(i); return sharedMaterials; }
            set { sharedMaterials = value; }
        }
        Material Instance(int i)
        {
            Material m = m_sharedMaterials[i];
            if (m == null || ReferenceEquals(m.m_owner, this)) return m;
            m = new Material(m) { name = m.name + " (Instance)", m_owner = this };
            m_sharedMaterials[i] = m;
            return m;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { if (properties == null) m_block.Clear(); else m_block.CopyFrom(properties.m_properties); }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.m_properties.CopyFrom(m_block); }
        public bool HasPropertyBlock() { return !m_block.isEmpty; }

        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
        // The world box around the local bounds' corners.
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                var world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    world.Encapsulate(transform.TransformPoint(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return world;
            }
        }
        // Seen when enabled on an active object and inside the view of an enabled camera.
        public bool isVisible => enabled && gameObject.activeInHierarchy && Object.FindObjectsOfType<Camera>().Any(c => c.Sees(bounds));
    }

    public class SpriteRenderer : Renderer
    {
        Vector2 m_size = Vector2.one;

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size
        {
            get { return drawMode == SpriteDrawMode.Simple && sprite != null ? (Vector2)sprite.bounds.size : m_size; }
            set { m_size = value; }
        }

        internal override Bounds LocalBounds
        {
            get
            {
                if (sprite == null) return base.LocalBounds;
                Bounds b = sprite.bounds;
                if (drawMode != SpriteDrawMode.Simple) b.extents = new Vector3(m_size.x * 0.5f, m_size.y * 0.5f, 0f);
                if (flipX) b.center = new Vector3(-b.center.x, b.center.y, b.center.z);
                if (flipY) b.center = new Vector3(b.center.x, -b.center.y, b.center.z);
                return b;
            }
        }
    }

    // Without a mesh the box is empty at the object's position.
    public class MeshRenderer : Renderer
    {
    }
}

// Stand-in for UnityEngine.Camera (real perspective/orthographic projection maths; draws nothing, runs its image effects).
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        float m_aspect = -1f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public float aspect
        {
            get { return m_aspect > 0f ? m_aspect : pixelHeight > 0 ? pixelWidth / (float)pixelHeight : 1f; }
            set { m_aspect = value; }
        }
        public void ResetAspect() { m_aspect = -1f; }

        int TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        int TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect => new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight);
        public int pixelWidth => (int)Math.Round(pixelRect.width);
        public int pixelHeight => (int)Math.Round(pixelRect.height);

        public Matrix4x4 worldToCameraMatrix =>
            Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.Rotate(Quaternion.Inverse(transform.rotation)) * Matrix4x4.Translate(-transform.position);
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;

        // Half extents of the view at a distance in front of the camera.
        float HalfHeight(float distance) { return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z), w = h * aspect;
            return new Vector3(local.x / w * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z), w = h * aspect;
            var local = new Vector3((position.x * 2f - 1f) * w, (position.y * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : (origin - transform.position).normalized;
            return new Ray(origin, direction);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        // Whether any part of a world box lies inside the view volume.
        internal bool Sees(Bounds b)
        {
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            float minZ = float.MaxValue, maxZ = float.MinValue;
            bool behind = false;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z);
                Vector3 v = WorldToViewportPoint(corner);
                minZ = Math.Min(minZ, v.z); maxZ = Math.Max(maxZ, v.z);
                if (!orthographic && v.z <= 0f) { behind = true; continue; }
                minX = Math.Min(minX, v.x); maxX = Math.Max(maxX, v.x);
                minY = Math.Min(minY, v.y); maxY = Math.Max(maxY, v.y);
            }
            if (maxZ < nearClipPlane || minZ > farClipPlane) return false;
            return behind || (maxX >= 0f && minX <= 1f && maxY >= 0f && minY <= 1f);
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where it renders the camera once right away.
        /// </summary>
        public void Render() { }

        static Camera() { EngineLoop.AddFrameEnd(RenderAll); }

        // At the end of each frame the enabled cameras render, by depth. Nothing is drawn: the image is the clear colour
        // of a camera that clears to a solid colour, else blank. It goes through the OnRenderImage methods of the camera's
        // behaviours in order, the last writing to the camera's target texture (the screen when none).
        static void RenderAll()
        {
            Graphics.s_blitMaterials.Clear();
            foreach (Camera camera in FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).OrderBy(c => c.depth))
                camera.RunImageEffects();
        }

        void RunImageEffects()
        {
            var effects = GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled && ImageEffect(b.GetType()) != null).ToList();
            if (effects.Count == 0) return;
            RenderTexture source = RenderTexture.GetTemporary(pixelWidth, pixelHeight, 24);
            source.DiscardContents();
            if (clearFlags == CameraClearFlags.SolidColor) for (int i = 0; i < source.Pixels.Length; i++) source.Pixels[i] = backgroundColor;
            for (int i = 0; i < effects.Count; i++)
            {
                RenderTexture dest = i == effects.Count - 1 ? targetTexture : RenderTexture.GetTemporary(pixelWidth, pixelHeight, 24);
                try { ImageEffect(effects[i].GetType()).Invoke(effects[i], new object[] { source, dest }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                RenderTexture.ReleaseTemporary(source);
                source = dest;
            }
            RenderTexture.active = null;
        }

        static readonly System.Collections.Generic.Dictionary<Type, MethodInfo> s_imageEffects = new System.Collections.Generic.Dictionary<Type, MethodInfo>();
        static MethodInfo ImageEffect(Type type)
        {
            if (s_imageEffects.TryGetValue(type, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                                null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
            return s_imageEffects[type] = m;
        }
    }
}

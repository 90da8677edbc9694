// Stand-in for UnityEngine.Shader, Material and MaterialPropertyBlock (keep property values; no shading).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Property values by id, in lists so that Instantiate copies them plainly.
    [Serializable]
    internal class PropertyTable
    {
        List<int> m_ids = new List<int>();
        List<object> m_values = new List<object>();

        public bool isEmpty => m_ids.Count == 0;
        public bool Has(int id) { return m_ids.Contains(id); }
        public void Set(int id, object value)
        {
            int i = m_ids.IndexOf(id);
            if (i >= 0) m_values[i] = value;
            else { m_ids.Add(id); m_values.Add(value); }
        }
        public T Get<T>(int id, T fallback)
        {
            int i = m_ids.IndexOf(id);
            return i >= 0 && m_values[i] is T value ? value : fallback;
        }
        public void Clear() { m_ids.Clear(); m_values.Clear(); }
        public void CopyFrom(PropertyTable other) { m_ids = new List<int>(other.m_ids); m_values = new List<object>(other.m_values); }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_found = new Dictionary<string, Shader>();
        internal static void ResetStandIn() { s_found.Clear(); }

        Shader() { }

        /// <summary>
        /// An unknown name gives a new shader here, kept by name and remade once destroyed, where
        /// Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!s_found.TryGetValue(name, out Shader shader) || !IsAlive(shader)) s_found[name] = shader = new Shader { name = name };
            return shader;
        }

        // A stable id per name (FNV-1a), the same in every run.
        public static int PropertyToID(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            return (int)hash;
        }
    }

    public class Material : Object
    {
        internal readonly PropertyTable m_properties = new PropertyTable();
        List<string> m_keywords = new List<string>();
        internal Renderer m_owner;
        int m_renderQueue = -1;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_properties.CopyFrom(source.m_properties);
            m_keywords = new List<string>(source.m_keywords);
            m_renderQueue = source.m_renderQueue;
        }

        public Shader shader { get; set; }
        /// <summary>
        /// An unset queue reads 2000 here whatever the shader, while Unity gives the shader's own
        /// queue.
        /// </summary>
        public int renderQueue { get { return m_renderQueue >= 0 ? m_renderQueue : 2000; } set { m_renderQueue = value; } }
        public string[] shaderKeywords { get { return m_keywords.ToArray(); } set { m_keywords = new List<string>(value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>
        /// True only once a value has been set on this material; Unity instead answers whether the
        /// shader declares the property, set or not.
        /// </summary>
        public bool HasProperty(string name) { return m_properties.Has(Shader.PropertyToID(name)); }
        public bool HasProperty(int nameID) { return m_properties.Has(nameID); }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_properties.Set(nameID, value); }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return m_properties.Get(nameID, 0f); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }
        // Unset colours read as white, the usual default of a shader's colour properties.
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_properties.Set(nameID, value); }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return m_properties.Get(nameID, Color.white); }
        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { m_properties.Set(nameID, (Color)value); }
        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) { return m_properties.Get(nameID, Color.clear); }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { m_properties.Set(nameID, value); }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { return m_properties.Get<Texture>(nameID, null); }

        public void EnableKeyword(string keyword) { if (!m_keywords.Contains(keyword)) m_keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_keywords.Contains(keyword); }
        public void CopyPropertiesFromMaterial(Material source) { m_properties.CopyFrom(source.m_properties); m_keywords = new List<string>(source.m_keywords); }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertyTable m_properties = new PropertyTable();

        public bool isEmpty => m_properties.isEmpty;
        public void Clear() { m_properties.Clear(); }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_properties.Set(nameID, value); }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return m_properties.Get(nameID, 0f); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_properties.Set(nameID, value); }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return m_properties.Get(nameID, Color.clear); }
        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { m_properties.Set(nameID, (Color)value); }
        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) { return m_properties.Get(nameID, Color.clear); }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { m_properties.Set(nameID, value); }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { return m_properties.Get<Texture>(nameID, null); }
    }
}

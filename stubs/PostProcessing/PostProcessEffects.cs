// Stand-in for PostProcessing v2's effect model: settings with overridable parameters, renderers, render context.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public enum PostProcessEvent { BeforeTransparent = 0, BeforeStack = 1, AfterStack = 2 }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PostProcessAttribute : Attribute
    {
        public readonly Type renderer;
        public readonly PostProcessEvent eventType;
        public readonly string menuItem;
        public readonly bool allowInSceneView;
        public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true)
        {
            this.renderer = renderer; this.eventType = eventType; this.menuItem = menuItem; this.allowInSceneView = allowInSceneView;
        }
    }

    [Serializable]
    public abstract class ParameterOverride
    {
        public bool overrideState;
    }

    [Serializable]
    public class ParameterOverride<T> : ParameterOverride
    {
        public T value;
        public void Override(T x) { overrideState = true; value = x; }
        public static implicit operator T(ParameterOverride<T> prop) { return prop.value; }
    }

    [Serializable] public sealed class BoolParameter : ParameterOverride<bool> { }
    [Serializable] public sealed class IntParameter : ParameterOverride<int> { }
    [Serializable] public sealed class FloatParameter : ParameterOverride<float> { }

    [Serializable]
    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
        public BoolParameter enabled = new BoolParameter { overrideState = true, value = true };
    }

    public abstract class PostProcessEffectRenderer
    {
        public virtual void Init() { }
        public abstract void Render(PostProcessRenderContext context);
        internal abstract void SetSettings(PostProcessEffectSettings settings);
    }

    public abstract class PostProcessEffectRenderer<T> : PostProcessEffectRenderer where T : PostProcessEffectSettings
    {
        public T settings { get; set; }
        internal override void SetSettings(PostProcessEffectSettings settings) { this.settings = (T)settings; }
    }

    public sealed class PropertySheet
    {
        public MaterialPropertyBlock properties { get; } = new MaterialPropertyBlock();
        public Material material { get; }
        public Shader shader => material.shader;
        internal PropertySheet(Shader shader) { material = new Material(shader); }
    }

    public sealed class PropertySheetFactory
    {
        readonly Dictionary<Shader, PropertySheet> m_sheets = new Dictionary<Shader, PropertySheet>();

        public PropertySheet Get(Shader shader)
        {
            if (shader == null) throw new ArgumentException("Invalid shader (null)");
            if (!m_sheets.TryGetValue(shader, out PropertySheet sheet)) m_sheets[shader] = sheet = new PropertySheet(shader);
            return sheet;
        }
    }

    public sealed class PostProcessRenderContext
    {
        public CommandBuffer command { get; set; } = new CommandBuffer();
        public RenderTargetIdentifier source { get; set; }
        public RenderTargetIdentifier destination { get; set; }
        public RenderTextureFormat sourceFormat { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public PropertySheetFactory propertySheets { get; } = new PropertySheetFactory();
    }

    public static class RuntimeUtilities
    {
        // Draws with the sheet's material, given the sheet's properties (shaders do not run).
        public static void BlitFullscreenTriangle(this CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, PropertySheet propertySheet, int pass, bool clear = false)
        {
            // The clear argument is ignored in this stub, whereas PostProcessing v2 clears the
            // destination first when it is true. The stub also draws at once instead of recording
            // a command into cmd for later execution.
            propertySheet.material.m_properties.CopyFrom(propertySheet.properties.m_properties);
            Graphics.Blit(source.m_target, destination.m_target, propertySheet.material, pass);
        }
    }
}

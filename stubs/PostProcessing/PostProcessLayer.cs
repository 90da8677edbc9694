// Stand-in for PostProcessing v2's PostProcessLayer: an image effect of its camera that renders the effects of the enabled volumes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessLayer : MonoBehaviour
    {
        readonly Dictionary<Type, PostProcessEffectRenderer> m_renderers = new Dictionary<Type, PostProcessEffectRenderer>();

        // Each effect type takes its settings from the highest-priority enabled volume that has them active (no blending),
        // and renders from the previous effect's output; with none the image is copied as it is.
        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            List<PostProcessEffectSettings> effects = FindObjectsOfType<PostProcessVolume>()
                .Where(v => v.isActiveAndEnabled && v.weight > 0f && v.profileRef != null).OrderByDescending(v => v.priority)
                .SelectMany(v => v.profileRef.settings).Where(s => s != null && s.active && s.enabled.value && Renderer(s.GetType()) != null)
                .GroupBy(s => s.GetType()).Select(g => g.First()).ToList();
            if (effects.Count == 0) { Graphics.Blit(source, destination); return; }
            for (int i = 0; i < effects.Count; i++)
            {
                RenderTexture dest = i == effects.Count - 1 ? destination : RenderTexture.GetTemporary(source.width, source.height, 0, source.format);
                PostProcessEffectRenderer renderer = Renderer(effects[i].GetType());
                renderer.SetSettings(effects[i]);
                renderer.Render(new PostProcessRenderContext { source = source, destination = dest, width = source.width, height = source.height, sourceFormat = source.format });
                if (i > 0) RenderTexture.ReleaseTemporary(source);
                source = dest;
            }
        }

        PostProcessEffectRenderer Renderer(Type settingsType)
        {
            if (m_renderers.TryGetValue(settingsType, out PostProcessEffectRenderer renderer)) return renderer;
            var attribute = (PostProcessAttribute)Attribute.GetCustomAttribute(settingsType, typeof(PostProcessAttribute));
            if (attribute != null)
            {
                renderer = (PostProcessEffectRenderer)Activator.CreateInstance(attribute.renderer);
                renderer.Init();
            }
            return m_renderers[settingsType] = renderer;
        }
    }
}

// Stand-in for UnityEngine.Rendering.CommandBuffer and RenderTargetIdentifier (used by PostProcessing): a blit copies pixels at once.
namespace UnityEngine.Rendering
{
    public struct RenderTargetIdentifier
    {
        internal readonly RenderTexture m_target;
        RenderTargetIdentifier(RenderTexture target) { m_target = target; }
        public static implicit operator RenderTargetIdentifier(RenderTexture tex) { return new RenderTargetIdentifier(tex); }
    }

    public class CommandBuffer
    {
        public string name { get; set; }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) { Graphics.Blit(source.m_target, dest.m_target); }
    }
}

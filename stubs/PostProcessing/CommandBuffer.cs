// Stand-in for UnityEngine.Rendering.CommandBuffer and RenderTargetIdentifier (used by PostProcessing): commands are accepted, nothing is drawn.
namespace UnityEngine.Rendering
{
    public struct RenderTargetIdentifier
    {
        readonly Object m_target;
        RenderTargetIdentifier(Object target) { m_target = target; }
        public static implicit operator RenderTargetIdentifier(RenderTexture tex) { return new RenderTargetIdentifier(tex); }
    }

    public class CommandBuffer
    {
        public string name { get; set; }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) { }
    }
}

/*
 * Base for effects that drive character animators. It serializes the target VPID, a delay and an
 * id, and finds the scene's FictionAnimatorsManager in Initialize, so Behavior in subclasses
 * depends on Initialize having run.
 */
using UnityEngine;
using ProtoBuf;
using N = System.NonSerializedAttribute;
using O = ProtoBuf.ProtoMemberAttribute;
using N2 = ProtoBuf.ProtoContractAttribute;
namespace FictionEngine.Engine.Effects
{
    [System.Serializable, N2]
    abstract public class AnimatorEffect : Effect
    {
        /// <summary>
        /// Not serialized; it is looked up again from the scene on each Initialize.
        /// </summary>
        [N]
        protected FictionAnimatorsManager m_manager;

        [O(1)]
        public string VPID { get; set; }

        [O(2)]
        public float delay { get; set; }

        [O(3)]
        public int id { get; set; }

        public override void Initialize(IStory story, int language)
        {
            base.Initialize(story, language);
            m_manager = UnityEngine.Object.FindObjectOfType<FictionAnimatorsManager>();
        }
    }
}

/*
 * Base for effects that drive character animators. It serializes the target VPID, a delay and an
 * id, and finds the scene's FictionAnimatorsManager in Initialize, so Behavior in subclasses
 * depends on Initialize having run.
 */
using UnityEngine;
using ProtoBuf;
namespace FictionEngine.Engine.Effects
{
    [System.Serializable, ProtoContract]
    abstract public class AnimatorEffect : Effect
    {
        /// <summary>
        /// Not serialized; it is looked up again from the scene on each Initialize.
        /// </summary>
        [System.NonSerialized]
        protected FictionAnimatorsManager m_manager;

        [ProtoMember(1)]
        public string VPID { get; set; }

        [ProtoMember(2)]
        public float delay { get; set; }

        [ProtoMember(3)]
        public int id { get; set; }

        public override void Initialize(IStory story, int language)
        {
            base.Initialize(story, language);
            m_manager = UnityEngine.Object.FindObjectOfType<FictionAnimatorsManager>();
        }
    }
}

/*
 * Effect that removes the interruption button identified by a hashed tag from the scene's
 * FictionButtonsManager.
 */
using ProtoBuf;
using UnityEngine;
namespace FictionEngine.Engine.Effects
{
    [System.Serializable, ProtoContract]
    public class RemoveDisruptionPunchline : Effect
    {
        [ProtoMember(1)]
        public int hashedTag { get; set; }

        [System.NonSerialized]
        FictionButtonsManager m_manager;

        public RemoveDisruptionPunchline()
        {

        }

        public override void Initialize(IStory story, int language)
        {
            base.Initialize(story, language);
            // The manager is not serialized, so it is looked up again on each Initialize.
            m_manager = UnityEngine.Object.FindObjectOfType<FictionButtonsManager>();
        }

        protected override void Behavior()
        {
            base.Behavior();
            // If the scene has no buttons manager, the effect does nothing.
            if (m_manager != null)
                m_manager.RemoveDisruptionButton(hashedTag);
        }
    }
}

/*
 * Effect that runs the base behaviour, then removes its hashed tags from the global tag set in a
 * single call, the reverse of ActivateGlobalTags.
 */
using ProtoBuf;
using UnityEngine;
namespace FictionEngine.Engine.Effects
{
    [System.Serializable, ProtoContract]
    public class DeactivateGlobalTags : Effect
    {
        [ProtoMember(1)]
        public int[] hashedTags { get; set; }

        public DeactivateGlobalTags()
        {

        }

        protected override void Behavior()
        {
            base.Behavior();
            FictionGlobalObjects.instance.RemoveTags(hashedTags);
        }
    }
}

/*
 * Story effect that runs the base effect behaviour, then adds its hashed tag ids to the global tag
 * set held by FictionGlobalObjects.
 */
using ProtoBuf;
using UnityEngine;
namespace FictionEngine.Engine.Effects
{
    [System.Serializable, ProtoContract]
    public class ActivateGlobalTags : Effect
    {
        /// <summary>
        /// Tags are stored as integer hashes, under protobuf member 1.
        /// </summary>
        [ProtoMember(1)]
        public int[] hashedTags { get; set; }

        public ActivateGlobalTags()
        {

        }

        protected override void Behavior()
        {
            base.Behavior();
            FictionGlobalObjects.instance.AddTags(hashedTags);
        }
    }
}

/*
 * Effect that runs the base behaviour, then removes its hashed tags from the global tag set in a
 * single call, the reverse of ActivateGlobalTags.
 */
using ProtoBuf;
using UnityEngine;
using N = System.NonSerializedAttribute;
using O = ProtoBuf.ProtoMemberAttribute;
using N2 = ProtoBuf.ProtoContractAttribute;
namespace FictionEngine.Engine.Effects
{
    [System.Serializable, N2]
    public class DeactivateGlobalTags : Effect
    {
        [O(1)]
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

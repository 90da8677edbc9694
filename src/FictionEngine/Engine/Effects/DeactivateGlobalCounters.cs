/*
 * Effect that runs the base behaviour, then removes each listed hashed counter from
 * FictionGlobalObjects one at a time.
 */
using UnityEngine;
using N = System.NonSerializedAttribute;
using O = ProtoBuf.ProtoMemberAttribute;
using N2 = ProtoBuf.ProtoContractAttribute;

namespace FictionEngine.Engine.Effects
{
    [System.Serializable, N2]
    public class DeactivateGlobalCounters : Effect
    {
        [O(1)]
        public int[] hashedCounters { get; set; }

        public DeactivateGlobalCounters()
        {

        }

        protected override void Behavior()
        {
            base.Behavior();
            // Counters are removed one call each, whereas tags are passed as a whole array; an
            // empty array changes nothing.
            for (int i = 0; i < hashedCounters.Length; i++)
            {
                FictionGlobalObjects.instance.RemoveCounter(hashedCounters[i]);
            }
        }
    }
}

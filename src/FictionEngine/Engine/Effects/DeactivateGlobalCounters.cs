/*
 * Effect that runs the base behaviour, then removes each listed hashed counter from
 * FictionGlobalObjects one at a time.
 */
using UnityEngine;
using ProtoBuf;

namespace FictionEngine.Engine.Effects
{
    [System.Serializable, ProtoContract]
    public class DeactivateGlobalCounters : Effect
    {
        [ProtoMember(1)]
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

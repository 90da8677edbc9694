using ProtoBuf;
using System;

namespace FictionEngine.Engine.Effects
{
    /// <summary>
    /// The DactivateCounters effect allows the developer to remove the counters from the story.
    /// This method is likely to be used by <see cref="Node">nodes</see>, but it can also be used inside <see cref="Effect">effects</see>.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class DeactivateCounters : Effect
    {
        /// <summary>
        /// Gets or sets the hashed counters of this DeactivateCounter effect.
        /// </summary>
        [ProtoMember(1)]
        public int[] hashedCounters { get; set; }

        protected override void Behavior()
        {
            base.Behavior();

            for (int i = 0; i < hashedCounters.Length; i++)
            {
                story.RemoveCounter(hashedCounters[i]);
            }
        }
    }
}

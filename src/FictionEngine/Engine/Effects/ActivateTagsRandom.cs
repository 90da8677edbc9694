using ProtoBuf;
using System;
using UnityEngine;

namespace FictionEngine.Engine.Effects
{
    /// <summary>
    /// The ActivateTagRandom effect allows the developer to tag the story flow randomly.
    /// This method is likely to be used by <see cref="Node">nodes</see>, but it can also be used inside <see cref="Effect">effects</see>.
    /// Consider using <see cref="BanishTags"/> to remove inactive tags.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ActivateTagsRandom : Effect
    {
        /// <summary>
        /// Gets or sets the hashed tags of this ActivateTagRandom effect.
        /// </summary>
        [ProtoMember(1)]
        public int[] hashedTags { get; set; }
        
        /// <summary>
        /// Gets or sets the percent of chances to launch this ActivateTagRandom effect.
        /// </summary>
        [ProtoMember(2)]
        public float percent { get; set; }

        /// <summary>
        /// Gets or sets the mask of this ActivateTagRandom effect.
        /// </summary>
        [ProtoMember(3)]
        public PlayersMask mask { get; set; }

        protected override void Behavior()
        {
            base.Behavior();

            float value = UnityEngine.Random.value;
            if (percent >= value)
            {
                story.AddTags(hashedTags, mask);
            }
        }
    }
}

using ProtoBuf;
using System;
using UnityEngine;

namespace FictionEngine.Engine.Effects
{
    /// <summary>
    /// The DactivateTagRandom effect allows the developer to remove tags from the story flow randomly.
    /// This method is likely to be used by <see cref="Node">nodes</see>, but it can also be used inside <see cref="Effect">effects</see>.
    /// Consider using <see cref="BanishTags"/> to remove inactive tags.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class DeactivateTagsRandom : Effect
    {
        /// <summary>
        /// Gets or sets the hashed tags of this DeactivateTagRandom effect.
        /// </summary>
        [ProtoMember(1)]
        public int[] hashedTags { get; set; }

        /// <summary>
        /// Gets or sets the percent of chances to launch this DeactivateTagRandom effect.
        /// </summary>
        [ProtoMember(2)]
        public float percent { get; set; }

        /// <summary>
        /// Gets or sets the mask of this DeactivateTagRandom effect.
        /// </summary>
        [ProtoMember(3)]
        public PlayersMask mask { get; set; }

        protected override void Behavior()
        {
            base.Behavior();

            float value = UnityEngine.Random.value;
            if (percent >= value)
            {
                story.RemoveTags(hashedTags, mask);
            }
        }
    }
}

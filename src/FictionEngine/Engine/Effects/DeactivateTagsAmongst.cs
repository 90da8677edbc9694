using ProtoBuf;
using System;
using UnityEngine;

namespace FictionEngine.Engine.Effects
{
    /// <summary>
    /// The DeactivateTagAmongst effect allows the developer to remove tags from the story flow randomly.
    /// This method is likely to be used by <see cref="Node">nodes</see>, but it can also be used inside <see cref="Effect">effects</see>.
    /// Consider using <see cref="BanishTags"/> to remove inactive tags.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class DeactivateTagsAmongst : Effect
    {
        /// <summary>
        /// Gets or sets the hashed tags of this DeactivateTagAmongst effect.
        /// </summary>
        [ProtoMember(1)]
        public int[] hashedTags { get; set; }

        /// <summary>
        /// Gets or sets the number of tags to be deactivated.
        /// </summary>
        [ProtoMember(2)]
        public int number { get; set; }

        /// <summary>
        /// Gets or sets the mask of this DeactivateTagAmongst effect.
        /// </summary>
        [ProtoMember(3)]
        public PlayersMask mask { get; set; }

        protected override void Behavior()
        {
            base.Behavior();

            story.RemoveTags(PickAmongst(hashedTags, number), mask);
        }
    }
}

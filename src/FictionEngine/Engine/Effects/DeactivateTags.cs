using ProtoBuf;
using System;

namespace FictionEngine.Engine.Effects
{
    /// <summary>
    /// The DeactivateTag effect allows the developer to remove the tag from the story flow.
    /// This method is likely to be used by <see cref="Node">nodes</see>, but it can also be used inside <see cref="Effect">effects</see>.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class DeactivateTags : Effect
    {
        /// <summary>
        /// Gets or sets the hashed tags of this DeactivateTag effect.
        /// </summary>
        [ProtoMember(1)]
        public int[] hashedTags { get; set; }

        /// <summary>
        /// Gets or sets the mask of this DeactivateTag effect.
        /// </summary>
        [ProtoMember(2)]
        public PlayersMask mask { get; set; }

        protected override void Behavior()
        {
            base.Behavior();

            story.RemoveTags(hashedTags, mask);
        }
    }
}

using ProtoBuf;
using System;

namespace FictionEngine.Engine.Effects
{
    /// <summary>
    /// The BanishTag effect allows the developer to remove the tag from the story flow.
    /// This method is likely to be used by <see cref="Node">nodes</see>, but it can also be used inside <see cref="Effect">effects</see>.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class BanishTags : Effect
    {
        /// <summary>
        /// Gets or sets the hashed tags of this BanishTag effect.
        /// </summary>
        [ProtoMember(1)]
        public int[] hashedTags { get; set; }

        /// <summary>
        /// Gets or sets the mask of this BanishTag effect.
        /// </summary>
        [ProtoMember(2)]
        public PlayersMask mask { get; set; }

        protected override void Behavior()
        {
            base.Behavior();

            story.BanishTags(hashedTags, mask);
        }
    }
}

using ProtoBuf;
using System;
using UnityEngine;

namespace FictionEngine.Engine.Effects
{
    /// <summary>
    /// The ActivateTag effect allows the developer to tag the story flow.
    /// This method is likely to be used by <see cref="Node">nodes</see>, but it can also be used inside <see cref="Effect">effects</see>.
    /// Consider using <see cref="BanishTags"/> to remove tags.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ActivateTags : Effect
    {
        /// <summary>
        /// Gets or sets the hashed tags of this ActivateTag effect.
        /// </summary>
        [ProtoMember(1)]
        public int[] hashedTags { get; set; }

        /// <summary>
        /// Gets or sets the mask of this ActivateTag effect.
        /// </summary>
        [ProtoMember(2)]
        public PlayersMask mask { get; set; }

        protected override void Behavior()
        {
            base.Behavior();

            story.AddTags(hashedTags, mask);
        }
    }
}

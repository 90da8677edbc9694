using ProtoBuf;
using System;

namespace FictionEngine.Engine.Effects
{
    /// <summary>
    /// The UpdateCodedWord effect allows the programmer to update a <see cref="CodedWords"/> traduction.
    /// You can call this method manually if you want more control on interaction during the game.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class UpdateCodedWord : Effect
    {
        /// <summary>
        /// Gets or sets the key of the CodedWord by passing the key indicated in its inspector.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        [ProtoMember(1)]
        public string key { get; set; }

        /// <summary>
        /// Gets or sets the index of the traduction you want (0, 1 or 2).
        /// </summary>
        [ProtoMember(2)]
        public int index { get; set; }

        protected override void Behavior()
        {
            base.Behavior();
            CodedWords.instance.UpdateTraduction(key, index);
        }
    }
}

using ProtoBuf;
using System;

namespace FictionEngine.Engine.Effects
{
    /// <summary>
    /// The ActivateCounter effect allows the developer to activate or update a counter.
    /// This effect will act as updating counter if the key is already used by another counter, and it will act as initializing a counter if the the key is not used yet.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ActivateCounter : Effect
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivateCounter"/> class.
        /// </summary>
        public ActivateCounter()
        {
            behavior = 'n';
        }


        /// <summary>
        /// Gets or sets the counter hash.
        /// </summary>
        [ProtoMember(1)]
        public int hash { get; set; }

        /// <summary>
        /// Gets or sets the counter value.
        /// </summary>
        [ProtoMember(2)]
        public int effectValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this ActivateCounter effect uses the value or a counter.
        /// </summary>
        [ProtoMember(3)]
        public bool valueIsCounter { get; set; }

        /// <summary>
        /// Gets or sets the behavior of this counter.
        /// </summary>
        [ProtoMember(4)]
        public char behavior { get; set; }

        /// <summary>
        /// Gets or sets the minimum value of the counter.
        /// </summary>
        [ProtoMember(5)]
        public int min { get; set; }

        /// <summary>
        /// Gets or sets the maximum value of the counter.
        /// </summary>
        [ProtoMember(6)]
        public int max { get; set; }

        protected override void Behavior()
        {
            base.Behavior();

            story.AddCounter(hash, effectValue, valueIsCounter, behavior, min, max);
        }
    }
}

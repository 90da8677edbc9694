using ProtoBuf;
using System;

namespace FictionEngine.Engine.Effects
{
    /// <summary>
    /// The UpdateCounter effect allows the developer to update a counter.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class UpdateCounter : Effect
    {
        /// <summary>
        /// Gets or sets the counter hash.
        /// </summary>
        [ProtoMember(1)]
        public int hash { get; set; }
        
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [ProtoMember(2)]
        public int effectValue { get; set; }
        
        /// <summary>
        /// Gets or sets the operator to use during the update of the counter.
        /// </summary>
        [ProtoMember(3)]
        public char operatorToUse { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this effect's value is a counter or a fixed value.
        /// </summary>
        [ProtoMember(4)]
        public bool valueIsCounter { get; set; }

        protected override void Behavior()
        {
            base.Behavior();

            story.UpdateCounter(hash, effectValue, valueIsCounter, operatorToUse);
        }
    }
}

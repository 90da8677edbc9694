using ProtoBuf;
using System;

namespace FictionEngine.Engine.Effects
{
    /// <summary>
    /// The SetMaxPunchlines effect allows you to set a new value of maximum punchlines.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class SetMaxPunchlines : Effect
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetMaxPunchlines"/> class.
        /// </summary>
        public SetMaxPunchlines()
        {
            number = 4;
        }

        /// <summary>
        /// Gets or sets the new max punchlines limit.
        /// </summary>
        [ProtoMember(1)]
        public int number { get; set; }

        protected override void Behavior()
        {
            base.Behavior();

            story.maxPunchlines = number;
        }
    }
}

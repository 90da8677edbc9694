using ProtoBuf;
using System;
using UnityEngine;

namespace FictionEngine.Engine
{
    /// <summary>
    /// The Counter is one of the most interesting feature of FictionEngine.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public sealed class Counter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Counter"/> class.
        /// </summary>
        public Counter()
        {
            symbol = '=';
            value = 0;
        }


        /// <summary>
        /// Gets or sets the tag hash code. Use the utility Hash class to computer a tag string into an integer.
        /// </summary>
        [ProtoMember(1)]
        public int hash { get; set; }

        /// <summary>
        /// Gets or sets the symbol to use when comparing a counter with another to determine if a node is available or not.
        /// </summary>
        [ProtoMember(2)]
        public char symbol { get; set; }

        /// <summary>
        /// Gets or sets the value of this counter node.
        /// </summary>
        [ProtoMember(3)]
        public int value { get; set; }


        public bool CompareTo(int value)
        {
            switch (symbol)
            {
                case '=': return (value == this.value);
                case '>': return (value > this.value);
                case '<': return (value < this.value);
                case '≥': return (value >= this.value);
                case '≤': return (value <= this.value);
            }
            return false;
        }
    }
}

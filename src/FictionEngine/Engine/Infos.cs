using ProtoBuf;
using System;

namespace FictionEngine.Engine
{
    [Serializable]
    [ProtoContract]
    public class Infos
    {
        /// <summary>
        /// Gets the number of players.
        /// </summary>
        [ProtoMember(1)]
        public short players;
    }
}

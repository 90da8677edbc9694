/*
 * Story line data holding a speaker, a display delay and visibility flags, serialized with
 * protobuf-net under fixed member numbers 1 to 5.
 */
using UnityEngine;
using ProtoBuf;

namespace FictionEngine.Engine
{
    [System.Serializable, ProtoContract]
    public class CustomPunchline : Punchline
    {
        [ProtoMember(1)]
        public string speaker { get; set; }

        [ProtoMember(2)]
        public float delay { get; set; }

        [ProtoMember(3)]
        public bool hideSpeaker { get; set; }

        [ProtoMember(4)]
        public bool visible { get; set; }

        [ProtoMember(5)]
        public bool strikethrough { get; set; }

        public CustomPunchline()
        {
            // With a delay of -1, CharactersFictionDelayer waits for the speaker to finish instead
            // of using a timer. New lines start visible, with the speaker hidden.
            delay = -1f;
            hideSpeaker = true;
            visible = true;
        }
    }
}

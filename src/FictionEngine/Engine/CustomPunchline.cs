/*
 * Story line data holding a speaker, a display delay and visibility flags, serialized with
 * protobuf-net under fixed member numbers 1 to 5.
 */
using UnityEngine;
using N = System.NonSerializedAttribute;
using O = ProtoBuf.ProtoMemberAttribute;
using N2 = ProtoBuf.ProtoContractAttribute;

namespace FictionEngine.Engine
{
    [System.Serializable, N2]
    public class CustomPunchline : Punchline
    {
        [O(1)]
        public string speaker { get; set; }

        [O(2)]
        public float delay { get; set; }

        [O(3)]
        public bool hideSpeaker { get; set; }

        [O(4)]
        public bool visible { get; set; }

        [O(5)]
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

/*
 * Effect that runs the base behaviour, then fires a named event through the FictionEvents
 * singleton.
 */
using ProtoBuf;
using UnityEngine;
using N = System.NonSerializedAttribute;
using O = ProtoBuf.ProtoMemberAttribute;
using N2 = ProtoBuf.ProtoContractAttribute;
namespace FictionEngine.Engine.Effects
{
    [System.Serializable, N2]
    public class FireEvent : Effect
    {

        /// <summary>
        /// A public field rather than a property, but it is still serialized as protobuf member 1.
        /// </summary>
        [O(1)]
        public string eventName;

        public FireEvent()
        {

        }

        protected override void Behavior()
        {
            base.Behavior();
            FictionEvents.instance.FireEvent(eventName);
        }
    }
}

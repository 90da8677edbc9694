/*
 * Effect that runs the base behaviour, then fires a named event through the FictionEvents
 * singleton.
 */
using ProtoBuf;
using UnityEngine;
namespace FictionEngine.Engine.Effects
{
    [System.Serializable, ProtoContract]
    public class FireEvent : Effect
    {

        /// <summary>
        /// A public field rather than a property, but it is still serialized as protobuf member 1.
        /// </summary>
        [ProtoMember(1)]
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

/*
 * Animator effect that sets a boolean flag through the manager found in AnimatorEffect.Initialize,
 * passing value along with the target VPID, delay and id.
 */
using UnityEngine;
using ProtoBuf;
namespace FictionEngine.Engine.Effects
{
    [System.Serializable, ProtoContract]
    public class SetBool : AnimatorEffect
    {
        [ProtoMember(1)]
        public bool value { get; set; }

        public SetBool()
        {

        }

        protected override void Behavior()
        {
            base.Behavior();
            m_manager.SetBool(VPID, delay, id, value);
        }
    }
}

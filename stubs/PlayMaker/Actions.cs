// Stand-in for PlayMaker's stock SendEvent and SendEventByName actions (send when entered or after a delay in game time, then finish).
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public abstract class DelayedSend : FsmStateAction
    {
        public FsmEventTarget eventTarget;
        public FsmFloat delay;
        public bool everyFrame;
        float m_due;

        protected abstract void SendNow();

        public override void Reset()
        {
            eventTarget = null;
            delay = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            m_due = Time.time + delay.Value;
            if (delay.Value < 0.001f) Send();
        }

        public override void OnUpdate()
        {
            if (everyFrame || Time.time + 1e-5f >= m_due) Send();
        }

        void Send()
        {
            SendNow();
            if (!everyFrame) Finish();
        }
    }

    public class SendEvent : DelayedSend
    {
        public FsmEvent sendEvent;
        public override void Reset() { base.Reset(); sendEvent = null; }
        protected override void SendNow() { Fsm.Event(eventTarget, sendEvent); }
    }

    public class SendEventByName : DelayedSend
    {
        public FsmString sendEvent;
        public override void Reset() { base.Reset(); sendEvent = null; }
        protected override void SendNow() { Fsm.Event(eventTarget, sendEvent.Value); }
    }
}

// Stand-in for PlayMaker's stock SendEvent and SendEventByName actions (send when entered or after a delay in game time, then finish).
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class SendEvent : FsmStateAction
    {
        public FsmEventTarget eventTarget;
        public FsmEvent sendEvent;
        public FsmFloat delay;
        public bool everyFrame;
        float m_due;

        public override void Reset()
        {
            eventTarget = null;
            sendEvent = null;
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
            Fsm.Event(eventTarget, sendEvent);
            if (!everyFrame) Finish();
        }
    }

    public class SendEventByName : FsmStateAction
    {
        public FsmEventTarget eventTarget;
        public FsmString sendEvent;
        public FsmFloat delay;
        public bool everyFrame;
        float m_due;

        public override void Reset()
        {
            eventTarget = null;
            sendEvent = null;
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
            Fsm.Event(eventTarget, sendEvent.Value);
            if (!everyFrame) Finish();
        }
    }
}

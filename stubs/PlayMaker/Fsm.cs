// Stand-in for PlayMaker's Fsm and its states, transitions, events and targets (a small runner: states the host declares).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class Fsm
    {
        const int MaxTransitionsPerEvent = 1000;

        [NonSerialized] internal PlayMakerFSM m_owner;
        [NonSerialized] FsmState m_active, m_next;
        internal readonly List<FsmState> m_states = new List<FsmState>();
        internal readonly List<FsmTransition> m_globalTransitions = new List<FsmTransition>();
        bool m_started, m_busy, m_finishedSent;

        /// <summary>
        /// This constructor is internal here, while PlayMaker's Fsm has a public parameterless
        /// constructor.
        /// </summary>
        internal Fsm(PlayMakerFSM owner) { m_owner = owner; }

        public string Name { get; set; } = "FSM";
        public string StartState { get; set; }
        public FsmVariables Variables { get; } = new FsmVariables();
        public FsmState[] States => m_states.ToArray();
        public FsmTransition[] GlobalTransitions => m_globalTransitions.ToArray();
        public FsmState ActiveState => m_active;
        public string ActiveStateName => m_active != null ? m_active.Name : "";
        public GameObject GameObject => m_owner != null ? m_owner.gameObject : null;
        public UnityEngine.Object OwnerObject => m_owner;

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null) return null;
            return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject?.Value;
        }

        // An event follows the active state's transition for it, else a global one; with neither it does nothing.
        // Sent while actions run, it is taken once the running action returns, and the state's later actions are skipped.
        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null || m_owner == null || !m_owner.isActiveAndEnabled) return;
            if (!m_started) Start();
            if (m_next != null) return;
            FsmTransition transition = FindTransition(fsmEvent.Name);
            if (transition == null) return;
            m_next = m_states.Find(s => s.Name == transition.ToState);
            if (m_next == null) Debug.LogError("FSM " + Name + ": no state named " + transition.ToState);
            else if (!m_busy) Run();
        }

        public void Event(FsmEventTarget eventTarget, string fsmEventName)
        {
            if (!string.IsNullOrEmpty(fsmEventName)) Event(eventTarget, FsmEvent.GetFsmEvent(fsmEventName));
        }

        public void Event(FsmEventTarget eventTarget, FsmEvent fsmEvent)
        {
            if (fsmEvent == null) return;
            if (eventTarget == null || eventTarget.target == FsmEventTarget.EventTarget.Self) { Event(fsmEvent); return; }
            bool excludeSelf = eventTarget.excludeSelf != null && eventTarget.excludeSelf.Value;
            foreach (PlayMakerFSM fsm in Targets(eventTarget))
                if (!excludeSelf || fsm != m_owner) fsm.Fsm.Event(fsmEvent);
        }

        PlayMakerFSM[] Targets(FsmEventTarget eventTarget)
        {
            switch (eventTarget.target)
            {
                case FsmEventTarget.EventTarget.FSMComponent:
                    return eventTarget.fsmComponent != null ? new[] { eventTarget.fsmComponent } : new PlayMakerFSM[0];
                case FsmEventTarget.EventTarget.BroadcastAll:
                    return UnityEngine.Object.FindObjectsOfType<PlayMakerFSM>();
            }
            GameObject go = GetOwnerDefaultTarget(eventTarget.gameObject);
            if (go == null) return new PlayMakerFSM[0];
            bool children = eventTarget.sendToChildren != null && eventTarget.sendToChildren.Value;
            PlayMakerFSM[] fsms = children ? go.GetComponentsInChildren<PlayMakerFSM>() : go.GetComponents<PlayMakerFSM>();
            if (eventTarget.target == FsmEventTarget.EventTarget.GameObjectFSM)
                fsms = fsms.Where(f => f.FsmName == eventTarget.fsmName?.Value).ToArray();
            return fsms;
        }

        FsmTransition FindTransition(string eventName)
        {
            FsmTransition found = m_active?.Transitions.FirstOrDefault(t => t.EventName == eventName);
            return found ?? m_globalTransitions.FirstOrDefault(t => t.EventName == eventName);
        }

        // Every action gets Init and Awake once, then the start state (or the first declared) is entered.
        internal void Start()
        {
            if (m_started) return;
            m_started = true;
            m_busy = true;
            foreach (FsmState state in m_states)
                foreach (FsmStateAction action in state.Actions) action.Init(this, state);
            foreach (FsmState state in m_states)
                foreach (FsmStateAction action in state.Actions) action.Awake();
            m_busy = false;
            m_next = m_states.Find(s => s.Name == StartState) ?? m_states.FirstOrDefault();
            Run();
        }

        // Each frame: OnUpdate for the actions not finished; once all have finished, FINISHED is sent.
        internal void Update()
        {
            if (m_active == null || m_busy) return;
            m_busy = true;
            foreach (FsmStateAction action in m_active.Actions)
            {
                if (action.Finished) continue;
                action.OnUpdate();
                if (m_next != null) break;
            }
            m_busy = false;
            if (m_next == null) CheckFinished();
            Run();
        }

        void CheckFinished()
        {
            if (m_finishedSent || !m_active.Actions.All(a => a.Finished)) return;
            m_finishedSent = true;
            bool busy = m_busy;
            m_busy = true;
            Event(FsmEvent.Finished);
            m_busy = busy;
        }

        void Run()
        {
            m_busy = true;
            for (int count = 0; m_next != null; count++)
            {
                if (count == MaxTransitionsPerEvent)
                {
                    Debug.LogError("FSM " + Name + ": more than " + MaxTransitionsPerEvent + " transitions in a row, stopped in " + ActiveStateName);
                    m_next = null;
                    break;
                }
                FsmState next = m_next;
                if (m_active != null)
                    foreach (FsmStateAction action in m_active.Actions) action.OnExit();
                m_next = null;
                Enter(next);
            }
            m_busy = false;
        }

        void Enter(FsmState state)
        {
            m_active = state;
            m_finishedSent = false;
            foreach (FsmStateAction action in state.Actions)
            {
                if (action.Fsm != this) { action.Init(this, state); action.Awake(); }
                action.Finished = false;
            }
            foreach (FsmStateAction action in state.Actions)
            {
                action.OnEnter();
                if (m_next != null) return;
            }
            CheckFinished();
        }

        // A copy made by Instantiate: owned by the new component, not started, with its own actions.
        internal void Adopt(PlayMakerFSM owner)
        {
            m_owner = owner;
            m_active = m_next = null;
            m_started = m_busy = m_finishedSent = false;
            foreach (FsmState state in m_states)
                state.Actions = state.Actions.Select(a => a.CopyFor(this)).ToArray();
        }
    }

    [Serializable]
    public class FsmState
    {
        public string Name { get; }
        public FsmStateAction[] Actions { get; internal set; }
        public FsmTransition[] Transitions { get; internal set; } = new FsmTransition[0];

        internal FsmState(string name, FsmStateAction[] actions) { Name = name; Actions = actions ?? new FsmStateAction[0]; }
    }

    [Serializable]
    public class FsmTransition
    {
        public FsmEvent FsmEvent { get; }
        public string ToState { get; }
        public string EventName => FsmEvent.Name;

        internal FsmTransition(FsmEvent fsmEvent, string toState) { FsmEvent = fsmEvent; ToState = toState; }
    }

    public class FsmEvent
    {
        static readonly Dictionary<string, FsmEvent> s_events = new Dictionary<string, FsmEvent>();
        internal static void ResetStandIn() { s_events.Clear(); }

        public string Name { get; }
        public FsmEvent(string name) { Name = name; }

        public static FsmEvent Finished => GetFsmEvent("FINISHED");

        public static FsmEvent GetFsmEvent(string eventName)
        {
            if (!s_events.TryGetValue(eventName, out FsmEvent e)) s_events[eventName] = e = new FsmEvent(eventName);
            return e;
        }

        public override string ToString() { return Name; }
    }

    public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

    [Serializable]
    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }
        public FsmGameObject GameObject { get; set; } = new FsmGameObject();
    }

    [Serializable]
    public class FsmEventTarget
    {
        /// <summary>
        /// Lacks the HostFSM and SubFSMs targets of PlayMaker's enum, so events cannot be aimed at
        /// a host FSM or a sub FSM here.
        /// </summary>
        public enum EventTarget { Self, GameObject, GameObjectFSM, FSMComponent, BroadcastAll }

        public EventTarget target;
        public FsmBool excludeSelf = new FsmBool();
        public FsmOwnerDefault gameObject = new FsmOwnerDefault();
        public FsmString fsmName = new FsmString();
        public FsmBool sendToChildren = new FsmBool();
        public PlayMakerFSM fsmComponent;
    }
}

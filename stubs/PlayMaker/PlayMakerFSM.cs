// Stand-in for PlayMaker's PlayMakerFSM component: runs its Fsm (start state on Start, OnUpdate each frame).
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    Fsm m_fsm;

    public Fsm Fsm
    {
        get
        {
            if (m_fsm == null) m_fsm = new Fsm(this);
            else if (!ReferenceEquals(m_fsm.m_owner, this)) m_fsm.Adopt(this);
            return m_fsm;
        }
    }

    public string FsmName { get { return Fsm.Name; } set { Fsm.Name = value; } }
    public FsmVariables FsmVariables => Fsm.Variables;
    public string ActiveStateName => Fsm.ActiveStateName;

    public void SendEvent(string eventName)
    {
        if (!string.IsNullOrEmpty(eventName)) Fsm.Event(FsmEvent.GetFsmEvent(eventName));
    }

    // Stand-in only: the host declares states and transitions in code (the first state declared starts unless Fsm.StartState names another).
    public FsmState AddState(string name, params FsmStateAction[] actions)
    {
        var state = new FsmState(name, actions);
        Fsm.m_states.Add(state);
        return state;
    }

    public void AddTransition(string fromState, string eventName, string toState)
    {
        FsmState state = Fsm.m_states.Find(s => s.Name == fromState);
        if (state == null) throw new System.ArgumentException("no state named " + fromState);
        var transitions = new System.Collections.Generic.List<FsmTransition>(state.Transitions);
        transitions.Add(new FsmTransition(FsmEvent.GetFsmEvent(eventName), toState));
        state.Transitions = transitions.ToArray();
    }

    public void AddGlobalTransition(string eventName, string toState)
    {
        Fsm.m_globalTransitions.Add(new FsmTransition(FsmEvent.GetFsmEvent(eventName), toState));
    }

    void Start() { Fsm.Start(); }
    void Update() { Fsm.Update(); }
}

// Sets up what the designers would: logging UnityEvents, FSMs reacting to events.

static class EventLog
{
    // A UnityEvent as the inspector gives it, that writes the entry to the log each time it is raised.
    public static UnityEngine.Events.UnityEvent Logging(this System.Collections.Generic.List<string> log, string entry)
    {
        var e = new UnityEngine.Events.UnityEvent();
        e.AddListener(() => log.Add(entry));
        return e;
    }
}

static class FsmLog
{
    sealed class Record : HutongGames.PlayMaker.FsmStateAction
    {
        public System.Collections.Generic.List<string> log;
        public override void OnEnter() { log.Add(Fsm.Name + ":" + State.Name); Finish(); }
    }

    // An FSM as a designer would make one that reacts to the events: each global event enters its own state, which the log records as "fsm:event".
    public static PlayMakerFSM Recording(this PlayMakerFSM fsm, string name, System.Collections.Generic.List<string> log, params string[] events)
    {
        fsm.FsmName = name;
        fsm.AddState("Idle");
        foreach (string e in events)
        {
            fsm.AddState(e, new Record { log = log });
            fsm.AddGlobalTransition(e, e);
        }
        return fsm;
    }
}

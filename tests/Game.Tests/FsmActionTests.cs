using System;
using System.Linq;
using FictionEngine.Engine;
using Frankenstein.PlayMaker.Actions;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using StandIn;
using UnityEngine;
using Xunit;
using AreaAction = Frankenstein.PlayMaker.Actions.AreaEvent;

// J36: the generic FSM actions, each run in a PlayMakerFSM state by the runner.
public class FsmActionTests
{
    public FsmActionTests() { Host.Reset(); }

    // An FSM on the object whose states S0, S1... run the actions in turn, each moving on when it finishes, the last to "End".
    static PlayMakerFSM Chain(GameObject go, params FsmStateAction[] actions)
    {
        var fsm = go.AddComponent<PlayMakerFSM>();
        for (int i = 0; i < actions.Length; i++) fsm.AddState("S" + i, actions[i]);
        fsm.AddState("End");
        for (int i = 0; i < actions.Length; i++) fsm.AddTransition("S" + i, "FINISHED", i + 1 < actions.Length ? "S" + (i + 1) : "End");
        return fsm;
    }

    static FsmEvent Event(string name) { return FsmEvent.GetFsmEvent(name); }
    static int Hash(string name) { return Animator.StringToHash(name); }

    [Fact]
    public void AnObjectIsMovedToASpotStoredMovedAwayAndRestored()
    {
        GameObject crate = null, spot = null, follower = null;
        Transform box = null, lid = null;
        PlayMakerFSM fsm = null;
        Host.Build(() =>
        {
            spot = new GameObject("Spot");
            spot.transform.position = new Vector3(5f, 0f, 5f);
            spot.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            crate = new GameObject("Crate");
            crate.transform.localScale = new Vector3(2f, 2f, 2f);
            FsmObject variable = crate.transform;
            fsm = Chain(crate,
                new MoveTo { targetPos = spot, copyRotation = true },
                new PlayerPrefStoreTransform { keys = new FsmString[] { "crate" }, variables = new[] { variable } },
                new MoveTo { targetPosVec = Vector3.zero, space = MoveTo.SPACE.Local },
                new PlayerPrefRestoreTransform { keys = new FsmString[] { "crate" }, variables = new[] { variable } });
            follower = new GameObject("Follower");
            Chain(follower, new MoveTo { targetPos = spot, everyFrame = true });
            // Under a turned and moved parent, in local space: to the spot in the world, and to a local point keeping its turn.
            var shelf = new GameObject("Shelf").transform;
            shelf.position = new Vector3(0f, 3f, 0f);
            shelf.rotation = Quaternion.Euler(0f, 90f, 0f);
            box = new GameObject("Box").transform;
            lid = new GameObject("Lid").transform;
            box.SetParent(shelf, false);
            lid.SetParent(shelf, false);
            Chain(box.gameObject, new MoveTo { targetPos = spot, space = MoveTo.SPACE.Local, copyRotation = true });
            Chain(lid.gameObject, new MoveTo { targetPosVec = Vector3.right, space = MoveTo.SPACE.Local });
        });
        Host.Step();
        Assert.Equal("End", fsm.ActiveStateName);
        Assert.Equal(new Vector3(5f, 0f, 5f), crate.transform.position);
        Assert.Equal(90f, crate.transform.eulerAngles.y, 3);
        Assert.Equal(new Vector3(2f, 2f, 2f), crate.transform.localScale);
        Assert.False(PlayerPrefs.HasKey("crate"));
        Assert.True(box.position == new Vector3(5f, 0f, 5f), box.position.ToString());
        Assert.Equal(90f, box.eulerAngles.y, 3);
        Assert.Equal(Vector3.right, lid.localPosition);
        Assert.Equal(Quaternion.identity, lid.localRotation);

        spot.transform.position = new Vector3(-1f, 0f, 0f);
        Host.Step();
        Assert.Equal(spot.transform.position, follower.transform.position);
        Assert.Equal(Quaternion.identity, follower.transform.rotation);

        PlayerPrefs.SetString("crate", "junk");
        Host.Build(() => Chain(new GameObject("Restorer"), new PlayerPrefRestoreTransform { keys = new FsmString[] { "crate" }, variables = new FsmObject[] { crate.transform } }));
        Host.Step();
        Assert.Equal(new Vector3(5f, 0f, 5f), crate.transform.position);
        Assert.False(PlayerPrefs.HasKey("crate"));
        Assert.Contains(Host.Errors, e => e.Contains("not in the good format"));
    }

    [Fact]
    public void ATransformStoredInOneRunIsRestoredInTheNextStartedOnTheSameFolder()
    {
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "fsm-prefs-" + Guid.NewGuid());
        Host.Reset(folder);
        Host.Build(() =>
        {
            var crate = new GameObject("Crate");
            crate.transform.position = new Vector3(3f, 1f, 2f);
            Chain(crate, new PlayerPrefStoreTransform { keys = new FsmString[] { "crate" }, variables = new FsmObject[] { crate.transform } });
        });
        Host.Step();

        Host.Reset(folder);
        GameObject restored = Host.Build(() =>
        {
            var crate = new GameObject("Crate");
            Chain(crate, new PlayerPrefRestoreTransform { keys = new FsmString[] { "crate" }, variables = new FsmObject[] { crate.transform } });
            return crate;
        });
        Host.Step();
        Assert.Equal(new Vector3(3f, 1f, 2f), restored.transform.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ARandomPointInTheAreaIsPickedAgainEachTimeTheWatchedVectorChanges()
    {
        var point = new FsmVector3 { Name = "point", UseVariable = true };
        var changed = new FsmBool();
        PlayMakerFSM fsm = null;
        Host.Build(() =>
        {
            fsm = new GameObject("Wanderer").AddComponent<PlayMakerFSM>();
            fsm.AddState("Pick", new RandomVector3Area { areaCenter = new Vector3(10f, 1f, 10f), areaRadius = 2f, storeResult = point });
            fsm.AddState("Watch", new Vector3Changed { vector3Variable = point, changedEvent = Event("MOVED"), storeResult = changed });
            fsm.AddTransition("Pick", "FINISHED", "Watch");
            fsm.AddTransition("Watch", "MOVED", "Pick");
        });
        Host.Frames(3);
        Assert.Equal("Watch", fsm.ActiveStateName);
        Vector3 first = point.Value;
        Assert.Equal(1f, first.y);
        Assert.InRange(Vector3.Distance(first, new Vector3(10f, 1f, 10f)), 0f, 2f);
        Assert.False(changed.Value);

        point.Value = Vector3.zero;
        Host.Step();
        Assert.True(changed.Value);
        Assert.Equal("Watch", fsm.ActiveStateName);
        Assert.InRange(Vector3.Distance(point.Value, new Vector3(10f, 1f, 10f)), 0f, 2f);
        Assert.NotEqual(first, point.Value);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnAnimatorIsSetToAPlaybackTimeOfItsCurrentState()
    {
        Animator animator = null;
        Host.Build(() =>
        {
            animator = new GameObject("Door").AddComponent<Animator>();
            animator.AddState("Open", 2f);
            Chain(animator.gameObject, new SetAnimatorTime { playbackTime = 0.75f });
        });
        Host.Step();
        AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
        Assert.True(state.IsName("Open"));
        Assert.InRange(state.normalizedTime, 0.75f, 0.76f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ADefineSymbolSendsItsEventOnlyWhenTheBuildDefinesIt()
    {
        PlayMakerFSM[] fsms = new PlayMakerFSM[2];
        var symbols = new[] { CheckDefineSymbol.DefineSymbolEnum.UNITY_EDITOR, CheckDefineSymbol.DefineSymbolEnum.DEBUG };
        Host.Build(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                fsms[i] = Chain(new GameObject("Check" + i), new CheckDefineSymbol { sendEvent = Event("DEFINED"), DefineSymbol = symbols[i] });
                fsms[i].AddState("Defined");
                fsms[i].AddTransition("S0", "DEFINED", "Defined");
            }
        });
        Host.Step();
        Assert.Equal("End", fsms[0].ActiveStateName);
#if DEBUG
        Assert.Equal("Defined", fsms[1].ActiveStateName);
#else
        Assert.Equal("End", fsms[1].ActiveStateName);
#endif
    }

    [Fact]
    public void InteractionParticlesAreTurnedOffAndOnForEveryInteractable()
    {
        ParticleSystem particle = null;
        PlayMakerFSM fsm = null;
        Host.Build(() =>
        {
            var player = new GameObject("Player") { tag = "Player" };
            player.AddComponent<Interactor>();
            var chest = new GameObject("Chest", typeof(BoxCollider));
            particle = new GameObject("Sparkles") { tag = "InteractionParticles" }.AddComponent<ParticleSystem>();
            particle.transform.SetParent(chest.transform);
            chest.AddComponent<Interactable>();
            fsm = new GameObject("Cinematic").AddComponent<PlayMakerFSM>();
            fsm.AddState("Play");
            fsm.AddState("Off", new ToggleInteractionsParticles { activate = false });
            fsm.AddState("On", new ToggleInteractionsParticles { activate = true });
            fsm.AddGlobalTransition("OFF", "Off");
            fsm.AddGlobalTransition("ON", "On");
        });
        Host.Frames(2);
        Assert.True(particle.isPlaying);
        fsm.SendEvent("OFF");
        Host.Frames(2);
        Assert.False(particle.isPlaying);
        fsm.SendEvent("ON");
        Assert.True(particle.isPlaying);
    }

    [Fact]
    public void GlobalTagsAndCountersAreSetRemovedAndClearedByTheirActions()
    {
        PlayMakerFSM fsm = null;
        Host.Build(() =>
        {
            fsm = Chain(new GameObject("Village"),
                new ActivateGlobalTags { tags = new FsmString[] { "met", "fed" } },
                new ActivateGlobalCounter { counter = "coins", operatorToUse = "=", value = 3 },
                new ActivateGlobalCounter { counter = "coins", operatorToUse = "+", value = 4 },
                new ActivateGlobalTags { tags = new FsmString[] { "fed" }, activate = false });
            fsm.AddState("Forget", new ActivateGlobalCounter { counter = "coins", activate = false });
            fsm.AddState("Reset", new ResetAllGlobalTags());
            fsm.AddTransition("End", "FORGET", "Forget");
            fsm.AddTransition("Forget", "FINISHED", "Reset");
            fsm.AddState("Cleared");
            fsm.AddTransition("Reset", "FINISHED", "Cleared");
        });
        Host.Step();
        FictionGlobalObjects globals = FictionGlobalObjects.instance;
        Assert.Equal(new[] { Hash("met") }, globals.GetTags());
        Assert.Equal(7, globals.GetCounters()[Hash("coins")]);

        fsm.SendEvent("FORGET");
        Assert.False(globals.ContainsCounter(Hash("coins")));
        Assert.Empty(globals.GetTags());
        Assert.Equal("Cleared", fsm.ActiveStateName);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AreaEventsFireOnEnteringAndLeavingTheirArea()
    {
        Host.NameLayer(8, "Grass");
        Host.NameLayer(9, "Water");
        AreaListener listener = null;
        PlayMakerFSM fsm = null;
        Host.Build(() =>
        {
            foreach (var (name, x) in new[] { ("Grass", 0f), ("Water", 10f) })
            {
                var ground = new GameObject(name, typeof(BoxCollider)) { layer = LayerMask.NameToLayer(name) };
                ground.transform.position = new Vector3(x, 0f, 0f);
                ground.transform.localScale = new Vector3(10f, 0.2f, 10f);
            }
            listener = new GameObject("Player").AddComponent<AreaListener>();
            listener.mask = LayerMask.GetMask("Grass", "Water");
            listener.transform.position = new Vector3(0f, 0.5f, 0f);
            fsm = listener.gameObject.AddComponent<PlayMakerFSM>();
            fsm.AddState("Walking", new AreaAction { listener = listener, area = "Water", sendEvent = Event("SPLASH") });
            fsm.AddState("Swimming", new AreaAction { listener = listener, area = "Water", eventType = AreaAction.AreaEventType.OnExitArea, sendEvent = Event("DRY") });
            fsm.AddTransition("Walking", "SPLASH", "Swimming");
            fsm.AddTransition("Swimming", "DRY", "Walking");
        });
        Host.Frames(2);
        Assert.Equal("Walking", fsm.ActiveStateName);

        listener.transform.position = new Vector3(10f, 0.5f, 0f);
        Host.Step();
        Assert.Equal("Swimming", fsm.ActiveStateName);
        listener.transform.position = new Vector3(0f, 0.5f, 0f);
        Host.Step();
        Assert.Equal("Walking", fsm.ActiveStateName);
        Assert.Empty(Host.Errors);
    }
}

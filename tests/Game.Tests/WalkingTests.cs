/*
 * Drives a player scene frame by frame through Host to check point-and-click walking and the
 * PlayMaker actions that act on the walking player. Each PlayerScene takes an optional callback
 * that builds FSMs, or emotion objects, around the player and motor before the test runs. Tests
 * send FSM events or click the ground, then step Host until a condition holds. Every test ends by
 * asserting that Host recorded no errors.
 */
using Frankenstein.PlayMaker.Actions;
using HutongGames.PlayMaker;
using StandIn;
using UnityEngine;
using Xunit;

// J7: point-and-click walking, and the FSM actions that act on the walking player.
public class WalkingTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so Host is reset before every test and no error or
    /// state carries over.
    /// </summary>
    public WalkingTests() { Host.Reset(); }

    /// <summary>
    /// The 0.05 tolerance is used for both positions and unit facing vectors.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.05f; }

    [Fact]
    public void AGroundClickWalksThePlayerToThePoint()
    {
        var scene = new PlayerScene();
        var target = new Vector3(4, 0, 3);

        scene.ClickGround(target);
        // m_isMoving is checked after a single Host.Step, so the walk must begin within one frame
        // of the click.
        Host.Step();
        Assert.True(scene.motor.m_isMoving);
        Host.RunUntil(() => scene.motor.atDestination, 10);

        Assert.True(Near(scene.player.position, target), scene.player.position.ToString());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StopPlayerHaltsTheWalkAndIgnoresGroundClicksUntilItGivesControlBack()
    {
        PlayMakerFSM fsm = null;
        // The callback assigns the fsm field, so fsm is only set once PlayerScene has run the
        // callback.
        var scene = new PlayerScene(s =>
        {
            fsm = new GameObject("Cutscene").AddComponent<PlayMakerFSM>();
            fsm.AddState("Idle");
            fsm.AddState("Stop", new StopPlayer { CanMove = false });
            fsm.AddState("Go", new StopPlayer { CanMove = true });
            fsm.AddTransition("Idle", "STOP", "Stop");
            fsm.AddTransition("Stop", "GO", "Go");
        });

        scene.ClickGround(new Vector3(20, 0, 0));
        Host.Frames(30);
        fsm.SendEvent("STOP");
        // The x position is read right after STOP. The range below lets the player drift up to 2.1
        // units further along +x before it halts.
        float stoppedAt = scene.player.position.x;
        Host.RunUntil(() => scene.motor.atDestination, 5);
        Assert.InRange(scene.player.position.x, stoppedAt, stoppedAt + 2.1f);

        Vector3 held = scene.player.position;
        // While CanMove is false, a click is expected to leave the player within 0.05 of where it
        // stood, even after 60 frames.
        scene.ClickGround(new Vector3(-5, 0, 0));
        Host.Frames(60);
        Assert.True(Near(scene.player.position, held));

        // The Go state runs StopPlayer with CanMove true, so WalkTo can reach the target again.
        fsm.SendEvent("GO");
        scene.WalkTo(new Vector3(-5, 0, 0));
        Assert.True(Near(scene.player.position, new Vector3(-5, 0, 0)));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TeleportActorPlacesThePlayerTurnBackStepsAwayAndIsLookingAtSeesWhereItFaces()
    {
        PlayMakerFSM fsm = null, watcher = null;
        GameObject ahead = null, behind = null;
        var scene = new PlayerScene(s =>
        {
            var spot = new GameObject("Spot").transform;
            spot.position = new Vector3(5, 0, 5);
            // A 90 degree yaw turns forward from +z to +x, which is why forward is later compared
            // with Vector3.right.
            spot.rotation = Quaternion.Euler(0, 90, 0);
            ahead = new GameObject("Wall");
            // With the spot at x=5 facing +x, the wall at x=7 lies ahead and the door at x=0 lies
            // behind.
            ahead.transform.position = new Vector3(7, 0, 5);
            behind = new GameObject("Door");
            behind.transform.position = new Vector3(0, 0, 5);
            var self = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = s.player.gameObject };

            fsm = new GameObject("Cutscene").AddComponent<PlayMakerFSM>();
            fsm.AddState("Idle");
            fsm.AddState("Teleport", new TeleportActor { targetPosition = spot }, new SetNavmeshMask { navmeshAgent = s.player.GetComponent<UnityEngine.AI.NavMeshAgent>(), mask = 5 });
            // backDistance 0.5 moves the player from x=5 to the expected x=4.5, away from the
            // wall. The test then expects it to face the door.
            fsm.AddState("Back", new TurnBack { characterMotor = s.motor, target = ahead, backDistance = 0.5f });
            fsm.AddState("Look",
                new IsLookingAt { gameObject = self, target = ahead, tolerance = 20, sendEvent = FsmEvent.GetFsmEvent("AT WALL") },
                new IsLookingAt { gameObject = self, target = behind, tolerance = 20, sendEvent = FsmEvent.GetFsmEvent("AT DOOR") });
            fsm.AddState("Wall");
            fsm.AddState("Door");
            fsm.AddTransition("Idle", "GO", "Teleport");
            fsm.AddTransition("Teleport", "FINISHED", "Back");
            fsm.AddTransition("Back", "FINISHED", "Look");
            fsm.AddTransition("Look", "AT WALL", "Wall");
            fsm.AddTransition("Look", "AT DOOR", "Door");

            // Left on its owner, facing the door from the origin.
            watcher = new GameObject("Watcher").AddComponent<PlayMakerFSM>();
            watcher.AddState("Watch", new IsLookingAt { target = behind, tolerance = 20, sendEvent = FsmEvent.GetFsmEvent("SEEN") });
            watcher.AddState("Seen");
            watcher.AddTransition("Watch", "SEEN", "Seen");
        });
        // This is checked straight after the scene is built, without stepping Host.
        Assert.Equal("Seen", watcher.ActiveStateName);

        fsm.SendEvent("GO");
        Assert.True(Near(scene.player.position, new Vector3(5, 0, 5)), scene.player.position.ToString());
        Assert.True(Near(scene.player.forward, Vector3.right));
        Assert.Equal(5, scene.player.GetComponent<UnityEngine.AI.NavMeshAgent>().areaMask);

        // The run stops once Back finishes. The Look state must then pick the door, within 20
        // degrees, over the wall.
        Host.RunUntil(() => fsm.ActiveStateName != "Back", 5);
        Assert.True(Near(scene.player.position, new Vector3(4.5f, 0, 5)), scene.player.position.ToString());
        Assert.Equal("Door", fsm.ActiveStateName);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FearSlowsThePlayerDownThroughItsEmotionEvent()
    {
        // The same hash keys both the state value set below and the event collection, and this
        // ties them together.
        int fear = Animator.StringToHash("Fear");
        var scene = new PlayerScene(s =>
        {
            var emotions = new GameObject("Emotions").AddComponent<EmotionCollection>();
            emotions.states = new[] { new ProgressiveState("Fear") };
            var events = new GameObject("Fear events").AddComponent<EmotionEventCollection>();
            events.hash = fear;
            var slow = events.gameObject.AddComponent<CharacterSpeedEmotionEvent>();
            slow.motor = s.motor;
            slow.to = 0.5f;
            slow.endAt = 100;
            events.items = new EmotionEvent[] { slow };
        });
        float speed = scene.player.GetComponent<UnityEngine.AI.NavMeshAgent>().speed;

        EmotionCollection.instance.SetStateValue(fear, 50);
        Host.Step();
        // At a value of 50 out of endAt 100, the factor moves from 1 halfway to 0.5, giving 0.75.
        Assert.Equal(0.75f, scene.motor.speedFactor, 3);
        // The agent speed is expected to be the original speed scaled by that same factor.
        Assert.Equal(speed * 0.75f, scene.player.GetComponent<UnityEngine.AI.NavMeshAgent>().speed, 3);
        Assert.Empty(Host.Errors);
    }
}

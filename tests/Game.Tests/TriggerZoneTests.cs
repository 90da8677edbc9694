/*
 * Tests zones that react when the player walks into and out of them. A zone is a trigger box with
 * a Trigger component, PlayerScene moves the player with WalkTo, and TriggerEvent components on
 * the zone turn each enter and exit into an effect: launching and killing a story, hiding a roof,
 * changing the camera, sending FSM events and loading a scene. Leaving must undo what entering
 * did. Two further tests cover a zone that pushes tagged bodies and a distance-based PlayerTrigger
 * with separate enter and exit distances.
 */
using System;
using System.IO;
using FictionEngine.Engine;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static PlayerScene;

// J10: zones the player walks into and out of, and the TriggerEvents they drive.
public class TriggerZoneTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder.
    /// </summary>
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "trigger-zone-tests-" + Guid.NewGuid());

    public TriggerZoneTests()
    {
        // Only the first test writes files into the folder, and Directory.Delete in Dispose throws
        // if the folder does not exist, so it is created up front.
        Directory.CreateDirectory(m_folder);
        Host.Reset(m_folder);
        Host.AddResourcesFolder(m_folder);
    }

    public void Dispose() { Directory.Delete(m_folder, true); }

    // A trigger box on the ground at x = 8, two metres wide.
    static GameObject Zone(string name)
    {
        // With its 2-metre box centred at x = 8, the zone spans x from 7 to 9: WalkTo x = 8 lands
        // inside it and x = 3 well outside.
        var zone = new GameObject(name);
        zone.transform.position = new Vector3(8, 0, 0);
        var box = zone.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(2, 2, 2);
        zone.AddComponent<Trigger>();
        return zone;
    }

    /// <summary>
    /// The tests expect the machine to sit in "Outside", the first state added, until "IN" arrives;
    /// "IN" moves it to "Inside" and "OUT" moves it back. Its active state shows which events the
    /// trigger sent.
    /// </summary>
    static PlayMakerFSM InsideOutside(GameObject on)
    {
        var fsm = on.AddComponent<PlayMakerFSM>();
        fsm.AddState("Outside");
        fsm.AddState("Inside");
        fsm.AddTransition("Outside", "IN", "Inside");
        fsm.AddTransition("Inside", "OUT", "Outside");
        return fsm;
    }

    [Fact]
    public void WalkingIntoTheZoneLaunchesItsStoryAndLeavingKillsIt()
    {
        StoryFiles.Write(m_folder, "Zones/Bench", 1, StoryFiles.Line("Sit down a while", tags: new[] { "Start" }));
        StoryManager manager = null;
        IFictionObject offered = null;
        bool killed = false;
        int ended = 0;
        // Everything the zone needs is built inside the PlayerScene setup callback, and the locals
        // above capture what the assertions read.
        var scene = new PlayerScene(s =>
        {
            manager = new GameObject("Story Manager").AddComponent<StoryManager>();
            // Only the first offered object is kept, which is enough because the file has a single
            // line.
            manager.onMoveNext += (objects, playerTurn) => offered = objects[0];
            manager.onKillStory += () => killed = true;
            GameObject zone = Zone("Bench");
            var story = zone.AddComponent<FictionStory>();
            story.file = "Zones/Bench";
            story.activateForceButton = false;
            // The event is created before a listener is added; counting its calls lets the test
            // check that the story ends exactly once.
            story.onEndStory = new UnityEngine.Events.UnityEvent();
            story.onEndStory.AddListener(() => ended++);
            // This component links the zone's enter and exit to the FictionStory on the same
            // object.
            zone.AddComponent<StoryTriggerEvent>().story = story;
        });

        // At x = 3 the player is outside the box, so nothing is launched.
        scene.WalkTo(new Vector3(3, 0, 0));
        Assert.Null(offered);
        scene.WalkTo(new Vector3(8, 0, 0));
        Host.RunUntil(() => offered != null, 5);
        Assert.Equal("Sit down a while", offered.ToString());
        Assert.False(killed);

        scene.WalkTo(new Vector3(3, 0, 0));
        // One frame after leaving is enough for the kill event to be reported.
        Host.Step();
        Assert.True(killed);

        // Back in, the line is said to its end: the story ends once, the killed launch adds no end of its own.
        offered = null;
        scene.WalkTo(new Vector3(8, 0, 0));
        Host.RunUntil(() => offered != null, 5);
        // Selecting the offered line plays it through, so the story ends on its own this time
        // instead of being killed.
        manager.Select(offered);
        Host.RunUntil(() => ended > 0, 5);
        // One more frame gives a late second end from the killed launch a chance to show up before
        // the count is checked.
        Host.Step();
        Assert.Equal(1, ended);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheZoneDrivesRoofCameraFsmAndSceneEventsAndUndoesThemOnLeaving()
    {
        SpriteRenderer roof = null;
        GameCamera gameCamera = null;
        PlayMakerFSM fsm = null;
        // The name given here is the one that LoadSceneAdditiveTriggerEvent uses below, and its
        // builder puts one object in the scene.
        Host.RegisterScene("Cellar", () => new GameObject("Cellar Object"));
        var scene = new PlayerScene(s =>
        {
            var persistent = new GameObject("Scene Controller");
            persistent.AddComponent<SceneController>();
            persistent.AddComponent<TextController>();
            gameCamera = new GameObject("Game Camera").AddComponent<GameCamera>();
            // The game camera gets an orthographic view camera as its child, and the assertions
            // read the camera's target orthographic size and mode.
            var view = new GameObject("View").AddComponent<Camera>();
            view.orthographic = true;
            view.transform.SetParent(gameCamera.transform, false);
            roof = new GameObject("Roof").AddComponent<SpriteRenderer>();

            GameObject zone = Zone("House");
            zone.AddComponent<RoofTriggerEvent>().roof = roof;
            zone.AddComponent<GameCameraTriggerEvent>().mode = GameCamera.Mode.Fix;
            zone.AddComponent<GameCameraSizeTriggerEvent>().targetSize = 12;
            var events = zone.AddComponent<FSMTriggerEvent>();
            events.fsm = fsm = InsideOutside(zone);
            events.onTriggerEnterEvent = "IN";
            events.onTriggerExitEvent = "OUT";
            zone.AddComponent<LoadSceneAdditiveTriggerEvent>().sceneToLoad = "Cellar";
        });

        scene.WalkTo(new Vector3(8, 0, 0));
        // One second inside gives all five trigger events time to act before their effects are
        // checked.
        Host.Run(1);
        Assert.False(roof.gameObject.activeSelf);
        Assert.Equal(GameCamera.Mode.Fix, gameCamera.mode);
        Assert.Equal(12, gameCamera.targetOrthographicSize);
        Assert.Equal("Inside", fsm.ActiveStateName);
        Assert.True(SceneManager.GetSceneByName("Cellar").isLoaded);

        scene.WalkTo(new Vector3(3, 0, 0));
        Host.Run(1);
        Assert.True(roof.gameObject.activeSelf);
        Assert.Equal(1, roof.color.a);
        // The test never sets FollowPlayer or the size 5, so after leaving the camera must have
        // gone back to these values on its own.
        Assert.Equal(GameCamera.Mode.FollowPlayer, gameCamera.mode);
        Assert.Equal(5, gameCamera.targetOrthographicSize);
        Assert.Equal("Outside", fsm.ActiveStateName);
        Assert.False(SceneManager.GetSceneByName("Cellar").isLoaded);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void APushZonePushesTheBodiesOfAnyOfItsTagsAndForgetsDestroyedOnes()
    {
        // Built without PlayerScene, so the pushed bodies are the only things that enter the zone.
        PushObjectCollider wind = Host.Build(() =>
        {
            GameObject zone = Zone("Wind");
            var push = zone.AddComponent<PushObjectCollider>();
            // ~0 sets every bit, so every layer is accepted and only the tag list decides which
            // bodies are pushed.
            push.layerMask = ~0;
            push.tagConstraints = new[] { "Crate", "Barrel" };
            foreach (string tag in push.tagConstraints)
            {
                var body = new GameObject(tag) { tag = tag };
                body.transform.position = new Vector3(8, 0, 0);
                body.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
                // Each body is placed inside the box with gravity off, so it stays put until the
                // zone moves it.
                body.AddComponent<Rigidbody>().useGravity = false;
            }
            return push;
        });
        Host.Frames(5);
        Assert.Equal(2, wind.objectsInside.Count);
        // Both tags are in the list, so both bodies are tracked, and each has been pushed along
        // +z.
        Assert.All(wind.objectsInside, o => Assert.True(o.rigidbody.velocity.z > 0f));

        // After the Barrel is destroyed, the zone must drop it from objectsInside within two
        // frames, leaving only the Crate.
        UnityEngine.Object.Destroy(GameObject.Find("Barrel"));
        Host.Frames(2);
        Assert.Equal(new[] { "Crate" }, wind.objectsInside.ConvertAll(o => o.rigidbody.name));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void APlayerTriggerEntersWithinItsEnterDistanceAndLeavesOnlyBeyondItsExitDistance()
    {
        PlayMakerFSM fsm = null;
        // The post is at x = 8, with an enter distance of 2 and an exit distance of 4. At x = 5.5
        // the distance is 2.5, so the player stays outside; at 6.5 it is 1.5, so the player is
        // inside; at 5 it is 3, between the two distances, so the player stays inside; at 3 it is
        // 5, past 4, so the player leaves. Each assertion follows WalkTo directly, with no frames
        // run in between.
        var scene = new PlayerScene(s =>
        {
            var post = new GameObject("Post");
            post.transform.position = new Vector3(8, 0, 0);
            var trigger = post.AddComponent<PlayerTrigger>();
            trigger.enterDistance = 2;
            trigger.exitDistance = 4;
            var events = post.AddComponent<FSMTriggerEvent>();
            events.fsm = fsm = InsideOutside(post);
            events.onTriggerEnterEvent = "IN";
            events.onTriggerExitEvent = "OUT";
        });

        scene.WalkTo(new Vector3(5.5f, 0, 0));
        Assert.Equal("Outside", fsm.ActiveStateName);
        scene.WalkTo(new Vector3(6.5f, 0, 0));
        Assert.Equal("Inside", fsm.ActiveStateName);
        scene.WalkTo(new Vector3(5, 0, 0));
        Assert.Equal("Inside", fsm.ActiveStateName);
        scene.WalkTo(new Vector3(3, 0, 0));
        Assert.Equal("Outside", fsm.ActiveStateName);
        Assert.Empty(Host.Errors);
    }
}

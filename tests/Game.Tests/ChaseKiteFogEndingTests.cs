/*
 * Builds small scenes through the StandIn Host, advances simulated time with Step, Run and
 * RunUntil, and asserts on the state the components reach along the way. Event callbacks are wired
 * to m_events through Logging, so a test can check the order of events and the positions they come
 * with. The scenes cover a rabbit hiding in burrows, a kite trailing an avatar's hand, fog and
 * animation progress driven by a spline path, spline distance queries, and an ending that
 * uninstalls and reinstalls levels. Most tests end by asserting that Host.Errors is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Helper.Bezier;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class ChaseKiteFogEndingTests
{
    /// <summary>
    /// Ordered log shared by every callback in one test; Logging callbacks append their label, and
    /// the rabbit's FSM adds entries such as "Rabbit:RabbitDig".
    /// </summary>
    readonly List<string> m_events = new List<string>();

    /// <summary>
    /// xUnit makes a fresh instance for each test, so Host.Reset runs before every test and no
    /// scene carries over.
    /// </summary>
    public ChaseKiteFogEndingTests() { Host.Reset(); }

    /// <summary>
    /// Creates the player at playerAt and the rabbit with its agent, animator and renderer, plus
    /// one burrow per position, in order; tests index terriers by that order.
    /// </summary>
    RabbitBehaviour Rabbit(Vector3 playerAt, params Vector3[] burrows)
    {
        return Host.Build(() =>
        {
            PlayerController player = Actors.Player(playerAt);
            var go = new GameObject("Rabbit");
            RabbitBehaviour r = go.AddComponent<RabbitBehaviour>();
            r.player = player;
            r.agent = go.AddComponent<NavMeshAgent>();
            r.animator = go.AddComponent<Animator>();
            r.renderer = go.AddComponent<MeshRenderer>();
            r.OnCatchRabbit = m_events.Logging("caught");
            go.AddComponent<PlayMakerFSM>().Recording("Rabbit", m_events, "RabbitDig", "RabbitRun");
            r.terriers = burrows.Select(p =>
            {
                RabbitTerrier t = new GameObject("Burrow").AddComponent<RabbitTerrier>();
                t.transform.position = p;
                t.Player = player;
                t.rabbit = r;
                // The second test depends on this range: there the player stands 1 unit from
                // burrow 0, well inside 3.
                t.playerDetectionRange = 3f;
                return t;
            }).ToArray();
            return r;
        });
    }

    [Fact]
    public void TheRabbitRunsToABurrowAwayFromThePlayerHidesLeavesAndIsCaught()
    {
        // The player is at z=-3, burrow 0 lies 9 units away on the far side, and burrow 1 is 10
        // units off along x. The rabbit is expected to hide in burrow 0 within 2 seconds.
        RabbitBehaviour rabbit = Rabbit(new Vector3(0, 0, -3), new Vector3(0, 0, 6), new Vector3(10, 0, -3));
        PlayerController player = rabbit.player;
        Host.Run(2f);
        Assert.True(rabbit.terriers[0].containRabbit);
        Assert.False(rabbit.renderer.enabled);
        Assert.Equal(new[] { "Rabbit:RabbitDig" }, m_events);

        // After another 2 seconds the rabbit has left the burrow and is visible again.
        Host.Run(2f);
        Assert.False(rabbit.terriers[0].containRabbit);
        Assert.True(rabbit.renderer.enabled);
        // The rabbit now stands closer to burrow 1 than burrow 0 does, so it has set off toward
        // the second burrow.
        Assert.True(Vector3.Distance(rabbit.transform.position, rabbit.terriers[1].transform.position) < Vector3.Distance(new Vector3(0, 0, 6), rabbit.terriers[1].transform.position));

        // Putting the player 0.3 units from the rabbit triggers the catch, the Die animator flag
        // and the "caught" event.
        player.transform.position = rabbit.transform.position + new Vector3(0.3f, 0, 0);
        Host.Run(1f);
        Assert.True(rabbit.catched);
        Assert.True(rabbit.animator.GetBool("Die"));
        Assert.Equal(new[] { "Rabbit:RabbitDig", "Rabbit:RabbitRun", "caught" }, m_events);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheRabbitSkipsTheGuardedBurrowAndFleesStraightWhenNoBurrowIsWorthIt()
    {
        // The player stands at z=5, 1 unit from burrow 0 at z=6, so that burrow is guarded. Burrow
        // 1 is 150 units away, so the rabbit flees straight along -z, with x staying near 0.
        RabbitBehaviour rabbit = Rabbit(new Vector3(0, 0, 5), new Vector3(0, 0, 6), new Vector3(-150, 0, 0));
        Host.Run(1f);
        Assert.InRange(rabbit.transform.position.z, -4f, -1.5f);
        Assert.InRange(rabbit.transform.position.x, -0.1f, 0.1f);

        // Burrow 1 is moved to 5 units beside the fleeing rabbit, which then hides there. The
        // guarded burrow keeps an attractivity of -1.
        rabbit.terriers[1].transform.position = rabbit.transform.position + new Vector3(-5, 0, 0);
        Host.Run(2f);
        Assert.True(rabbit.terriers[1].containRabbit);
        Assert.False(rabbit.terriers[0].containRabbit);
        Assert.Equal(-1f, rabbit.terriers[0].attractivity);
    }

    /// <summary>
    /// Horizontal distance: a is a Vector3 copy, so setting its y to b.y leaves the caller's value
    /// alone. For example, (3,7,4) and (0,0,0) give 5.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) { a.y = b.y; return Vector3.Distance(a, b); }

    [Fact]
    public void TheKiteFollowsTheWalkerOnItsStringAndFeelsTheObstaclesItCrosses()
    {
        // Filled inside the build lambda so the loops below can move the hand's parent avatar.
        Transform hand = null;
        Kite kite = Host.Build(() =>
        {
            var avatar = new GameObject("Avatar");
            hand = new GameObject("Hand").transform;
            hand.SetParent(avatar.transform);
            hand.localPosition = new Vector3(0, 1, 0);
            var go = new GameObject("Kite") { tag = "Kite" };
            go.AddComponent<SphereCollider>().isTrigger = true;
            go.AddComponent<Rigidbody>().useGravity = false;
            Kite k = go.AddComponent<Kite>();
            k.targetAvatar = avatar;
            k.avatarHand = hand;
            k.maxDistance = 5f;
            // The first step places the kite at (0,5,0), which is the hand's world height of 1
            // plus this yDistance of 4.
            k.yDistance = 4f;
            k.meshGo = new GameObject("Mesh");
            k.meshGo.transform.SetParent(go.transform);
            k.particules = new GameObject("String");
            k.particules.AddComponent<ParticleSystem>();
            // Tagged KiteCollide and standing at x=22, so the kite reaches it only after the
            // avatar has walked past the first 15 units.
            var tree = new GameObject("Tree") { tag = "KiteCollide" };
            tree.transform.position = new Vector3(22, 5, 0);
            tree.AddComponent<BoxCollider>().size = new Vector3(2, 10, 2);

            // A three-node iTween path named "Ribbon" and a stringKite that follows it over 2
            // seconds. After the first loop the stringKite is asserted to sit on the last node,
            // (10,0,0).
            var path = new GameObject("Ribbon").AddComponent<iTweenPath>();
            path.pathName = "Ribbon";
            path.nodes = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(5, 5, 0), new Vector3(10, 0, 0) };
            stringKite ribbon = new GameObject("RibbonKite").AddComponent<stringKite>();
            ribbon.pathName = "Ribbon";
            ribbon.time = 2f;
            return k;
        });
        Host.Step();
        Assert.Equal(new Vector3(0, 5, 0), kite.transform.position);

        // 300 steps of 0.05 move the avatar 15 units along x. The kite should trail behind it 4 to
        // 9 units away horizontally, at a height between 4 and 6.
        for (int i = 0; i < 300; i++)
        {
            hand.parent.position += new Vector3(0.05f, 0, 0);
            Host.Step();
        }
        Assert.InRange(Flat(kite.transform.position, hand.position), 4f, 9f);
        Assert.True(kite.transform.position.x < hand.position.x);
        Assert.InRange(kite.transform.position.y, 4f, 6f);
        ParticleSystem line = kite.particules.GetComponent<ParticleSystem>();
        // The string particles' startSpeed matches the distance from the particle object to the
        // kite, to 3 decimals.
        Assert.Equal(Vector3.Distance(kite.particules.transform.position, kite.transform.position), line.startSpeed, 3);
        Assert.Equal(new Vector3(10, 0, 0), GameObject.Find("RibbonKite").transform.position);

        // Walks on for up to 400 steps (20 units) and stops as soon as any collider pushes on the
        // kite. The tree must be that one, and only that one.
        for (int i = 0; i < 400 && kite.collidersApplyingForces.Count == 0; i++)
        {
            hand.parent.position += new Vector3(0.05f, 0, 0);
            Host.Step();
        }
        Assert.Equal("Tree", kite.collidersApplyingForces.Single().go.name);
        // 300 more steps (15 units) take the kite past the tree, after which no collider pushes on
        // it.
        for (int i = 0; i < 300; i++)
        {
            hand.parent.position += new Vector3(0.05f, 0, 0);
            Host.Step();
        }
        Assert.Empty(kite.collidersApplyingForces);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Sets the private point and mode lists by field name. Modes number points.Length / 3 + 1, so
    /// 4 points give 2 modes and 7 points give 3.
    /// </summary>
    static BezierSpline Spline(GameObject go, params Vector3[] points)
    {
        return go.AddComponent<BezierSpline>().Set("m_points", points.ToList())
            .Set("m_modes", Enumerable.Repeat(BezierControlPointMode.Free, points.Length / 3 + 1).ToList());
    }

    [Fact]
    public void TheFogClearsNearThePathThickensOnTheMoveAndBringsAStrayPlayerBack()
    {
        TeleportPlayerNearPath fogPath = null;
        LegacyAnimationLogic logic = null;
        Host.Build(() =>
        {
            // The walker starts at (5,0,2), 2 units off a path that runs straight along x from 0
            // to 30.
            var player = new GameObject("Player") { tag = "Player" }.AddComponent<NavMeshAgent>();
            player.transform.position = new Vector3(5, 0, 2);
            var camera = new GameObject("Camera").AddComponent<Camera>();
            camera.transform.SetParent(new GameObject("GameCamera").AddComponent<GameCamera>().transform);
            var trail = new GameObject("Trail");
            BezierSpline spline = Spline(trail, Vector3.zero, new Vector3(10, 0, 0), new Vector3(20, 0, 0), new Vector3(30, 0, 0));
            fogPath = trail.AddComponent<TeleportPlayerNearPath>();
            fogPath.path = spline;
            fogPath.player = player;
            fogPath.fog = new GameObject("Fog").AddComponent<SpriteRenderer>();
            fogPath.gameCamera = camera.GetComponentInParent<GameCamera>();
            fogPath.camFocus = new GameObject("Focus").transform;
            // Both fade speeds are a constant 1, and the focus distance rises linearly from 0 to 3
            // as the curve's input goes from 0 to 2. The first check expects the full 3.
            fogPath.fadeInSpeed = fogPath.fadeOutSpeed = AnimationCurve.Constant(0, 1000, 1);
            fogPath.camFocusDistance = AnimationCurve.Linear(0, 0, 2, 3);
            fogPath.OnNearPath = m_events.Logging("near");
            fogPath.OnFarPath = m_events.Logging("far");
            fogPath.OnBeginMoving = m_events.Logging("moving");
            fogPath.OnStopMoving = m_events.Logging("stopped");

            var sky = new GameObject("Sky");
            Animation animation = sky.AddComponent<Animation>();
            animation.clip = new AnimationClip("Dawn", 10f);
            logic = sky.AddComponent<LegacyAnimationLogic>();
            // The controller drives the "Dawn" clip through the logic from the agent's place along
            // the trail. At x=5 of a 30-unit path the clip sits at 5/30, and at x=15 it sits at
            // 0.5, as asserted below.
            PathAnimationController controller = trail.AddComponent<PathAnimationController>().Set("m_animations", new AnimationLogic[] { logic });
            controller.agent = player.transform;
        });
        NavMeshAgent walker = fogPath.player;
        fogPath.SetActive(true);
        Host.Run(2.5f);
        Assert.Equal(0f, fogPath.fog.color.a);
        // Once near the path the fog is clear, and the camera focus sits 3 units from the walker
        // in the direction of (9,0,0), within 1e-4.
        Vector3 ahead = new Vector3(9, 0, 0) - walker.transform.position;
        Assert.True(Vector3.Distance(walker.transform.position + ahead.normalized * 3f, fogPath.camFocus.position) < 1e-4f);
        Assert.Equal(5f / 30f, logic.GetComponent<Animation>()["Dawn"].normalizedTime, 2);

        // Sending the walker toward z=40 leads it off the path. After 1 second the fog alpha is
        // above 0.9.
        walker.SetDestination(new Vector3(15, 0, 40));
        Host.Run(1f);
        Assert.True(fogPath.fog.color.a > 0.9f);
        // Waits up to 20 seconds for the walker to be brought back below z=10 with no path left.
        // It is expected to land exactly at (15,0,5).
        Host.RunUntil(() => walker.transform.position.z < 10f && !walker.hasPath, 20f);
        Assert.Equal(new Vector3(15, 0, 5), walker.transform.position);
        Assert.Equal(0.5f, logic.GetComponent<Animation>()["Dawn"].normalizedTime, 2);
        Host.Run(2f);
        Assert.Equal(0f, fogPath.fog.color.a);
        // The events follow the walk: near, moving while leaving, far, stopped once brought back,
        // then near again.
        Assert.Equal(new[] { "near", "moving", "far", "stopped", "near" }, m_events);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ASplineMeasuresProgressAndNearestPointsInTheWorld()
    {
        // The object sits at x=100, so the local points map to world space shifted by 100. The
        // curve runs 30 units along x and then 30 units along z, 60 units in all.
        BezierSpline spline = Host.Build(() =>
        {
            var go = new GameObject("Trail");
            go.transform.position = new Vector3(100, 0, 0);
            return Spline(go, Vector3.zero, new Vector3(10, 0, 0), new Vector3(20, 0, 0), new Vector3(30, 0, 0),
                new Vector3(30, 0, 10), new Vector3(30, 0, 20), new Vector3(30, 0, 30));
        });
        // (115,0,-2) is nearest to (115,0,0), which is 15 of 60 units along the curve, so the
        // progress is 0.25.
        Assert.Equal(0.25f, spline.GetProgress(new Vector3(115, 0, -2), 10, out Vector3 nearest), 3);
        Assert.Equal(new Vector3(115, 0, 0), nearest);
        // (131,0,15) is nearest to (130,0,15), which is 30 + 15 = 45 of 60 units, so the progress
        // is 0.75.
        Assert.Equal(0.75f, spline.GetProgress(new Vector3(131, 0, 15), 10), 3);
        // Points before the start clamp to 0, and points past the end clamp to 1.
        Assert.Equal(0f, spline.GetProgress(new Vector3(90, 0, -5), 10));
        Assert.Equal(1f, spline.GetProgress(new Vector3(130, 0, 45), 10));
        Assert.Equal(new Vector3(130, 0, 15), spline.GetPositionAtProgress(0.75f, 10));
        // Every curve point has x of at least 100, so for (1,0,0) the nearest point is the start,
        // (100,0,0).
        Assert.Equal(new Vector3(100, 0, 0), spline.GetNearestPointOnCurve(new Vector3(1, 0, 0), 10));
    }

    [Fact]
    public void TheEndingUninstallsEachLevelThenReinstalls()
    {
        // Seeds the Language text entries so the displayed text can be matched exactly.
        Language.textNodes[6666] = "Uninstall";
        Language.textNodes[6667] = "removed";
        Language.textNodes[6668] = "Reinstall ";
        Animator player = null;
        End_MaryGlitch ending = Host.Build(() =>
        {
            var canvas = new GameObject("Canvas").AddComponent<RectTransform>();
            var go = new GameObject("Glitch");
            go.transform.SetParent(canvas);
            End_MaryGlitch e = go.AddComponent<End_MaryGlitch>();
            Animator animator = go.AddComponent<Animator>();
            animator.AddState("Idle");
            animator.AddState("Reinstall", 2f);
            e.displayText = go.AddComponent<Text>();
            e.displayImage = new GameObject("Shot").AddComponent<Image>();
            e.displayImage.rectTransform.SetParent(canvas);
            player = e.playerAnimator = new GameObject("Player").AddComponent<Animator>();
            // Four levels, each with one blank sprite. With timeForEachLevel at 1, the first level
            // is removed within the first 1.5 seconds.
            e.levels = new[] { "Forest", "Village", "Lab", "Home" }.Select(n => new End_MaryGlitch.LevelGlitched { name = n, images = new[] { Sprite.Create(null, new Rect(), Vector2.zero) } }).ToArray();
            e.timeForEachLevel = 1f;
            // Starts Disabled, so nothing happens until LaunchDesinstallation is called after the
            // first step.
            e.step = End_MaryGlitch.Step.Disabled;
            e.OnSlow = m_events.Logging("slow");
            e.OnEndUnistall = m_events.Logging("uninstalled");
            e.OnMiddleReinstall = m_events.Logging("half");
            e.OnEndReinstall = m_events.Logging("reinstalled");
            return e;
        });
        Host.Step();
        ending.LaunchDesinstallation();
        Host.Run(1.5f);
        // At 1.5 seconds the text shows the first level removed and the second level's line
        // started.
        Assert.StartsWith("Uninstall \"Forest\" removed\nUninstall \"Village\" 4", ending.displayText.text);
        Assert.False(player.GetBool("Stand up"));
        // The player's "Stand up" flag turns on between 1.5 and 2.5 seconds, and "LookAround" by
        // 4.1 seconds, after the slow and uninstalled events.
        Host.Run(1f);
        Assert.True(player.GetBool("Stand up"));
        Host.Run(1.6f);
        Assert.True(player.GetBool("LookAround"));
        Assert.Equal(new[] { "slow", "uninstalled" }, m_events);

        // The reinstall phase is entered by hand, together with the 2-second "Reinstall" animator
        // state.
        ending.SetStep(End_MaryGlitch.Step.Reinstall);
        ending.GetComponent<Animator>().Play("Reinstall");
        Host.Run(1.1f);
        Assert.StartsWith("Reinstall 5", ending.displayText.text);
        Host.Run(1f);
        // About 2.1 seconds later the step is Wait, the half and reinstalled events have fired in
        // that order, and "Activate" is set.
        Assert.Equal(End_MaryGlitch.Step.Wait, ending.step);
        Assert.Equal(new[] { "slow", "uninstalled", "half", "reinstalled" }, m_events);
        Assert.True(ending.GetComponent<Animator>().GetBool("Activate"));
        Assert.Empty(Host.Errors);
    }
}

/*
 * Tests GameCamera and what drives it. A rig turned 90 degrees about x holds an orthographic
 * MainCamera and is built with distanceFromPlayer 10 and reachTargetOnStart, so one Step after
 * construction it sits 10 units above the player at the origin. The Fsm helper adds an Idle state
 * and, for each pair, a state entered by a global event named after that state, so SendEvent runs
 * that state's action; a null action gives an empty state. The tests then run the host for set
 * times and compare camera positions, target positions and orthographic sizes.
 */
using Frankenstein.PlayMaker.Actions;
using HutongGames.PlayMaker;
using StandIn;
using UnityEngine;
using Xunit;

// J12: the game camera's modes and sizes, and the FSM actions and components that use it.
public class CameraTests
{
    /// <summary>
    /// Built by the constructor, which xunit runs afresh for each test.
    /// </summary>
    Transform m_player;
    GameCamera m_gameCamera;
    Camera m_camera;

    // A player at the origin and a game camera looking straight down at it from 10 units.
    public CameraTests()
    {
        Host.Reset();
        Host.Build(() =>
        {
            m_player = new GameObject("Player") { tag = "Player" }.transform;
            var rig = new GameObject("GameCamera");
            // Turned 90 degrees about x, the rig looks down along -y, so watching the spot (x, 0,
            // z) puts it at Above(x, z).
            rig.transform.rotation = Quaternion.Euler(90, 0, 0);
            m_camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            m_camera.orthographic = true;
            m_camera.transform.SetParent(rig.transform, false);
            m_gameCamera = rig.AddComponent<GameCamera>();
            m_gameCamera.distanceFromPlayer = 10;
            m_gameCamera.reachTargetOnStart = true;
        });
        Host.Step();
    }

    static Vector3 Above(float x, float z) { return new Vector3(x, 10, z); }

    /// <summary>
    /// Compares within a distance; the message shows both vectors when the check fails.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
    }

    PlayMakerFSM Fsm(params (string state, FsmStateAction action)[] states)
    {
        return Host.Build(() =>
        {
            var fsm = new GameObject("Camera fsm").AddComponent<PlayMakerFSM>();
            fsm.AddState("Idle");
            foreach (var (state, action) in states)
            {
                if (action == null) fsm.AddState(state);
                else fsm.AddState(state, action);
                fsm.AddGlobalTransition(state, state);
            }
            return fsm;
        });
    }

    [Fact]
    public void CameraFollowsThePlayerThenFsmActionsPointItMoveItAndResizeIt()
    {
        Near(Above(0, 0), m_gameCamera.transform.position);

        m_player.position = new Vector3(6, 0, 0);
        Host.Run(5f);
        Near(Above(6, 0), m_gameCamera.transform.position);

        Transform point = new GameObject("Point").transform;
        point.position = new Vector3(0, 0, 20);
        // ReachTargetInstant puts the camera over the point after a single Step.
        PlayMakerFSM fsm = Fsm(
            ("Point", new SetGameCameraMode { mode = GameCamera.Mode.FollowPoint, target = point, attenuationEffect = SetGameCameraMode.AttenuationEffect.ReachTargetInstant }),
            ("Zoom", new SetGameCameraSizeMode { mode = GameCamera.SizeMode.Manual, sizeValue = 12f }),
            ("Move", new CameraMoveTo { target = point, timeToReachTarget = 1f }));
        Host.Step();
        fsm.SendEvent("Point");
        Host.Step();
        Near(Above(0, 20), m_gameCamera.transform.position);

        fsm.SendEvent("Zoom");
        Host.Run(5f);
        Assert.Equal(12f, m_camera.orthographicSize, 1);

        // Moved along a path from where it looks to the point, then left still there.
        point.position = new Vector3(-10, 0, 0);
        fsm.SendEvent("Move");
        Host.Run(0.5f);
        // The camera is still on its way at half a second. A straight-line halfway point from (0,
        // 0, 20) to (-10, 0, 0) would have z = 10, which lies outside this range.
        Assert.InRange(m_gameCamera.GetTargetPosition().z, 12f, 18f);
        // When the move ends, the mode turns Immobile. Afterwards neither moving nor destroying
        // the player moves the camera, the point survives, and the move's named target object is
        // gone.
        Host.RunUntil(() => m_gameCamera.mode == GameCamera.Mode.Immobile, 10f);
        Near(Above(-10, 0), m_gameCamera.transform.position, 0.5f);
        Assert.True(point != null);
        Assert.Null(GameObject.Find("Camera fsm_FSM-CameraMove_Target"));
        m_player.position = Vector3.zero;
        Host.Run(1f);
        Near(Above(-10, 0), m_gameCamera.transform.position, 0.5f);
        Object.Destroy(m_player.gameObject);
        Host.Run(1f);
        Near(Above(-10, 0), m_gameCamera.transform.position, 0.5f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FixMiddleAndImmobileModesAndTheSizeKeepingObjectsVisible()
    {
        Transform a = new GameObject("A").transform, b = new GameObject("B").transform;
        a.position = new Vector3(4, 0, 0);
        b.position = new Vector3(0, 0, -6);
        var visible = new SetGameCameraSizeMode
        {
            mode = GameCamera.SizeMode.KeepObjectsVisible, objects = new FsmObject[] { a, b }, additionalSize = 1f, minSize = 2f, maxSize = 10f,
        };
        PlayMakerFSM fsm = Fsm(
            ("Fix", new SetGameCameraMode { mode = GameCamera.Mode.Fix }),
            ("Middle", new SetGameCameraMode { mode = GameCamera.Mode.Middle, t1 = a, t2 = b }),
            ("Immobile", new SetGameCameraMode { mode = GameCamera.Mode.Immobile }),
            ("Visible", visible));
        Host.Step();

        // Fixed where the player stood when the mode was set.
        fsm.SendEvent("Fix");
        // The player moves only after Fix is set, and the camera stays over the origin.
        m_player.position = new Vector3(8, 0, 8);
        Host.Run(5f);
        Near(Above(0, 0), m_gameCamera.transform.position);

        fsm.SendEvent("Middle");
        Host.Run(5f);
        // Middle watches halfway between A at (4, 0, 0) and B at (0, 0, -6), which is (2, 0, -3).
        Near(Above(2, -3), m_gameCamera.transform.position);

        // The largest distance from the view's centre (the middle, sqrt(13) from both), halved, plus the extra size.
        fsm.SendEvent("Visible");
        Host.Run(5f);
        // This comes to about 1.80 + 1 = 2.80, inside the 2 to 10 range.
        Assert.Equal(Mathf.Sqrt(13) / 2 + 1f, m_camera.orthographicSize, 1);

        // Immobile keeps the middle as its target even though A moves away.
        fsm.SendEvent("Immobile");
        a.position = new Vector3(-20, 0, 0);
        Host.Run(1f);
        Near(Above(2, -3), m_gameCamera.transform.position);
        Assert.Equal(new Vector3(2, 0, -3), m_gameCamera.GetTargetPosition());

        // 1.80 + 30 is above maxSize, so the size stops at 10.
        visible.additionalSize = 30f;
        fsm.SendEvent("Visible");
        Host.Run(5f);
        Assert.Equal(10f, m_camera.orthographicSize, 1);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CameraMoveToFollowsItsCurveOrEasesInAndAttenuationCurvesPlayOverTheirTime()
    {
        Transform left = new GameObject("Left").transform, right = new GameObject("Right").transform;
        left.position = new Vector3(-10, 0, 0);
        right.position = new Vector3(10, 0, 0);
        // The curve is flat for the first half of the move, then rises straight to 1.
        var slowThenFast = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0), new Keyframe(1, 1));
        var linear = new FsmAnimationCurve { curve = AnimationCurve.Linear(0, 0, 1, 1) };
        PlayMakerFSM fsm = Fsm(
            ("Curve", new CameraMoveTo { target = left, followExactly = true, moveType = CameraMoveTo.MoveType.Curve, moveCurve = new FsmAnimationCurve { curve = slowThenFast } }),
            ("Ease", new CameraMoveTo { target = right, followExactly = true, moveType = CameraMoveTo.MoveType.Lerp }),
            ("Attenuate", new SetGameCameraMode
            {
                mode = GameCamera.Mode.FollowPlayer, attenuationEffect = SetGameCameraMode.AttenuationEffect.OverrideAttenuation,
                attenuation = linear, time = 2f, minValue = 1f, maxValue = 5f,
            }));
        PlayMakerFSM sizeFsm = Fsm(("Size attenuate", new SetGameCameraSizeMode
        {
            mode = GameCamera.SizeMode.Manual, sizeValue = 5f, overrideAttenuation = true, sizeAttenuation = linear, time = 2f, minValue = 0f, maxValue = 4f,
        }));
        Host.Step();

        fsm.SendEvent("Curve");
        Host.Run(0.25f);
        // A quarter second in, the curve is still 0, so the target has not left the origin where
        // the camera started.
        Near(Vector3.zero, m_gameCamera.GetTargetPosition());
        Host.Run(0.5f);
        // On a one-second timeline the curve gives 0.5 at 0.75 seconds, which is half of the 10
        // units toward Left.
        Near(new Vector3(-5, 0, 0), m_gameCamera.GetTargetPosition(), 0.75f);
        Host.RunUntil(() => m_gameCamera.mode == GameCamera.Mode.Immobile, 3f);

        // Eases from where it looks by a share of the way each frame.
        fsm.SendEvent("Ease");
        // Starting from x = -10, where the last move ended, and heading for x = 10, the target is
        // between -4 and 0 after half a second.
        Host.Run(0.5f);
        Assert.InRange(m_gameCamera.GetTargetPosition().x, -4f, 0f);
        Host.RunUntil(() => m_gameCamera.mode == GameCamera.Mode.Immobile, 10f);
        Near(Above(10, 0), m_gameCamera.transform.position, 0.5f);

        fsm.SendEvent("Attenuate");
        sizeFsm.SendEvent("Size attenuate");
        // Both curves are linear over 2 seconds. At 1 second the attenuation is 1 + (5 - 1) * 0.5
        // = 3 and the size attenuation is 0 + 4 * 0.5 = 2; past 2 seconds they hold at 5 and 4.
        Host.Run(1f);
        Assert.Equal(3f, m_gameCamera.attenuation, 1);
        Assert.Equal(2f, m_gameCamera.sizeAttunation, 1);
        Host.Run(1.1f);
        Assert.Equal(new[] { 5f, 4f }, new[] { m_gameCamera.attenuation, m_gameCamera.sizeAttunation });
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void IsInCameraTellsWhetherAnObjectIsInViewWithinTheTolerance()
    {
        Transform thing = new GameObject("Thing").transform;
        // UseVariable is set so that the action's result can be read from Value.
        var inView = new FsmBool { UseVariable = true };
        var test = new HutongGames.PlayMaker.Actions.IsInCamera
        {
            camera = m_camera, storeResult = inView,
            trueEvent = FsmEvent.GetFsmEvent("Seen"), falseEvent = FsmEvent.GetFsmEvent("Lost"),
        };
        // The action tests the given thing rather than the FSM's own object.
        test.gameObject.OwnerOption = OwnerDefaultOption.SpecifyGameObject;
        test.gameObject.GameObject = thing.gameObject;
        PlayMakerFSM fsm = Fsm(("Watch", test), ("Seen", null), ("Lost", null));
        Host.Step();

        // The view is 5 units each side of the camera along z.
        thing.position = new Vector3(0, 0, 4);
        fsm.SendEvent("Watch");
        Assert.True(inView.Value);
        Assert.Equal("Seen", fsm.ActiveStateName);

        // Six units out is past the 5-unit half view, so the state becomes Lost.
        thing.position = new Vector3(0, 0, 6);
        fsm.SendEvent("Watch");
        Assert.False(inView.Value);
        Assert.Equal("Lost", fsm.ActiveStateName);

        // With tolerance 1.2, the same point counts as in view.
        test.tolerance = 1.2f;
        fsm.SendEvent("Watch");
        Assert.True(inView.Value);

        // Behind the camera, though in line with the view's centre.
        thing.position = new Vector3(0, 15, 0);
        fsm.SendEvent("Watch");
        Assert.False(inView.Value);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AttachedParallaxFollowingObjectsRideWithTheCamera()
    {
        Transform backdrop = null, mountains = null, marker = null, leader = null;
        Camera minimap = null;
        // Made while the game camera is away; it is found once back.
        m_gameCamera.gameObject.SetActive(false);
        Host.Build(() =>
        {
            backdrop = new GameObject("Backdrop").AddComponent<CameraAttachment>().transform;
            var parallax = new GameObject("Mountains").AddComponent<CameraParallax>();
            parallax.speedFactor = 0.5f;
            mountains = parallax.transform;
            minimap = new GameObject("Minimap").AddComponent<Camera>();
            var follow = minimap.gameObject.AddComponent<CameraFollow>();
            follow.mainCamera = m_camera;
            follow.followingCamera = minimap;
            leader = new GameObject("Leader").transform;
            leader.rotation = Quaternion.Euler(0, 90, 0);
            var marking = new GameObject("Marker").AddComponent<FollowObject>();
            marking.objectToFollow = leader;
            marking.followYAxis = false;
            marking.followRotationY = true;
            marking.offsetPosition = new Vector3(0, 0, 2);
            marker = marking.transform;
        });
        Host.Step();
        m_gameCamera.gameObject.SetActive(true);
        Host.Step();

        // Attached to the main camera, at its far plane.
        Assert.Equal(m_camera.transform, backdrop.parent);
        // The backdrop is parented to the camera, which sits 10 units up, and placed 999 units
        // along its downward view.
        Near(new Vector3(0, 10 - 999, 0), backdrop.position);
        Vector3 mountainsStart = mountains.position;

        // The minimap takes this manual size of 8 through CameraFollow, as the check below shows.
        m_gameCamera.SetSizeMode(GameCamera.SizeMode.Manual, 8f);
        leader.position = new Vector3(3, 4, 5);
        // The camera follows the player 4 units along x, and the parallax, with speedFactor 0.5,
        // moves 2.
        m_player.position = new Vector3(4, 0, 0);
        Host.Run(5f);
        Assert.Equal(8f, minimap.orthographicSize, 1);
        // Half as fast as the camera (999 units away, the float sums drift a little).
        Near(mountainsStart + new Vector3(2, 0, 0), mountains.position, 0.1f);
        // On the leader's x and z, kept height, 2 units ahead along its forward (x), turned as it is.
        Near(new Vector3(5, 0, 5), marker.position);
        Assert.Equal(90f, marker.rotation.eulerAngles.y, 1);
        Assert.Empty(Host.Errors);
    }
}

/*
 * Tests for the football components: a team of FootballerAgents sharing one Ball, a Shooter, a
 * Goal keeper, and FootColliders targets that report to PlayMaker FSMs. Each test builds its scene
 * inside Host.Build, then advances simulated time with Step, Frames, Run or RunUntil. It then
 * asserts on agent states, the ball's horizontal heading and Host.Errors. MakeBall always lays a
 * ground box under the ball, so kicks and rolls have a floor to act on.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class FootballTests
{
    /// <summary>
    /// xUnit makes a new instance per test, so every test starts from a reset Host.
    /// </summary>
    public FootballTests() { Host.Reset(); }

    /// <summary>
    /// Builds a 200×1×200 ground centred at y = -0.5, so its top face is at y = 0. The ball is
    /// tagged "Ball" and has a collider, a rigidbody with drag 1, and a fresh onShoot event that
    /// tests can add listeners to.
    /// </summary>
    static Ball MakeBall(Vector3 position)
    {
        var ground = new GameObject("Ground");
        ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
        ground.transform.position = new Vector3(0, -0.5f, 0);
        var go = new GameObject("Ball") { tag = "Ball" };
        go.transform.position = position;
        go.AddComponent<SphereCollider>();
        go.AddComponent<Rigidbody>().drag = 1f;
        Ball ball = go.AddComponent<Ball>();
        ball.onShoot = new UnityEvent();
        return ball;
    }

    /// <summary>
    /// The parent is set before the position, so the given position is in world space whatever the
    /// parent is.
    /// </summary>
    static Transform At(string name, Vector3 position, Transform parent = null)
    {
        var t = new GameObject(name).transform;
        t.SetParent(parent);
        t.position = position;
        return t;
    }

    /// <summary>
    /// Works on a copy of the struct, so the caller's vector keeps its height.
    /// </summary>
    static Vector3 Flat(Vector3 v) { v.y = 0f; return v; }

    /// <summary>
    /// Ignores height, so lofted kicks compare by direction alone. For example, a velocity of (1,
    /// 3, 1) toward a target straight ahead along +z gives 45°.
    /// </summary>
    static float AngleToward(Ball ball, Vector3 from, Vector3 target) { return Vector3.Angle(Flat(ball.velocity), Flat(target - from)); }

    /// <summary>
    /// Assigns settings.ball, which callers then read to reach the ball. Each position becomes one
    /// FootballerAgent child of the team, and the agent list and settings are written into the
    /// team's m_agents and m_settings fields by name.
    /// </summary>
    Footballers MakeTeam(FootballerAgentSettings settings, params Vector3[] positions)
    {
        return Host.Build(() =>
        {
            settings.ball = MakeBall(new Vector3(0, 0.5f, 0));
            var team = new GameObject("Team").AddComponent<Footballers>();
            List<GenericAgent> players = positions.Select(p => (GenericAgent)At("Footballer", p, team.transform).gameObject.AddComponent<FootballerAgent>()).ToList();
            return team.Set("m_agents", players).Set("m_settings", settings);
        });
    }

    static FootballerAgent[] Players(Footballers team) { return team.GetComponentsInChildren<FootballerAgent>(); }

    [Fact]
    public void FootballersSendTheNearestToKickTheBallToATeammate()
    {
        // The ball starts at the origin. Player 0 is 5 away, player 1 is 15 away and player 2 at
        // (8,0,10) is about 12.8 away, so only player 0 is expected to chase.
        var settings = new FootballerAgentSettings { awareOfPlayer = false };
        FootballerAgent[] players = Players(MakeTeam(settings, new Vector3(0, 0, -5), new Vector3(0, 0, 15), new Vector3(8, 0, 10)));
        int shots = 0;
        settings.ball.onShoot.AddListener(() => shots++);
        Host.Step();
        Assert.Equal(new[] { FootballerAgent.State.ChasingBall, FootballerAgent.State.WaitingForBall, FootballerAgent.State.WaitingForBall }, players.Select(p => p.state).ToArray());

        // 3 seconds is the limit for the first kick. The angle is measured from the origin, where
        // the ball was kicked.
        Host.RunUntil(() => shots > 0, 3f);
        Assert.True(AngleToward(settings.ball, Vector3.zero, players[2].transform.position) < 10f);
        // One more step lets the receiver switch to chasing and the kicker stop.
        Host.Step();
        Assert.Equal(FootballerAgent.State.ChasingBall, players[2].state);
        Assert.NotEqual(FootballerAgent.State.ChasingBall, players[0].state);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ALoneFootballerKicksAtTheForcedTargetAndChasesTheBallAgain()
    {
        var settings = new FootballerAgentSettings { awareOfPlayer = false };
        Footballers team = MakeTeam(settings, new Vector3(0, 0, -5));
        int shots = 0;
        settings.ball.onShoot.AddListener(() => shots++);
        // With no teammate, the kick is expected to go toward this goal 20 ahead; two frames later
        // the lone player chases again.
        team.SetForcedTarget(At("Goal", new Vector3(0, 0, 20)));
        Host.RunUntil(() => shots > 0, 3f);
        Host.Frames(2);
        Assert.Equal(FootballerAgent.State.ChasingBall, Players(team)[0].state);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FootballersLeaveTheBallToTheNearPlayerAndDribbleWithNobodyInFront()
    {
        // The Hero is tagged Player and stands 2 from the ball, nearer than any footballer (the
        // closest is 5 away). With default settings, the team is expected to wait for a whole
        // second.
        Transform player = Host.Build(() => At("Hero", new Vector3(2, 0, 0)));
        player.gameObject.tag = "Player";
        var settings = new FootballerAgentSettings();
        FootballerAgent[] players = Players(MakeTeam(settings, new Vector3(0, 0, -5), new Vector3(-3, 0, -15), new Vector3(3, 0, -15)));
        Host.Run(1f);
        Assert.All(players, p => Assert.Equal(FootballerAgent.State.WaitingForBall, p.state));

        // Moving the Hero 30 away leaves the ball to player 0. The expected touch is soft (under
        // 3) and heads toward z = -15, between the two teammates behind it.
        player.position = new Vector3(30, 0, 0);
        Host.RunUntil(() => settings.ball.velocity != Vector3.zero, 3f);
        Assert.True(AngleToward(settings.ball, players[0].transform.position, new Vector3(0, 0, -15)) < 10f);
        Assert.True(settings.ball.velocity.magnitude < 3f);
        Host.Step();
        Assert.Equal(FootballerAgent.State.ChasingBall, players[0].state);
    }

    [Fact]
    public void ShooterKicksAtAPlayerInFrontAndTheShadowStaysOnTheGroundBelow()
    {
        Transform shadow = null;
        Ball ball = Host.Build(() =>
        {
            // The ball starts 0.5 in front of the Hero. The shadow is a child just above the
            // ground, so it follows the ball unless BallShadow moves it.
            Ball b = MakeBall(new Vector3(0, 0.5f, 0.5f));
            shadow = At("Shadow", new Vector3(0, 0.05f, 0.5f), b.transform);
            shadow.gameObject.AddComponent<BallShadow>().ground = 1;
            Shooter shooter = At("Hero", Vector3.zero).gameObject.AddComponent<Shooter>();
            shooter.ball = b;
            shooter.otherPlayersParent = At("Others", Vector3.zero);
            // Mate is ahead and to the right, and Behind is directly behind the Hero; the kick is
            // expected to go to Mate within 5°.
            At("Mate", new Vector3(5, 0, 10), shooter.otherPlayersParent);
            At("Behind", new Vector3(0, 0, -10), shooter.otherPlayersParent);
            return b;
        });
        Host.Frames(2);
        Assert.True(AngleToward(ball, ball.position, new Vector3(5, 0, 10)) < 5f);
        // After 0.3 s the ball is expected above 1 while the shadow stays at ground height (y = 0)
        // under it and shrinks below scale 1.
        Host.Run(0.3f);
        Assert.True(ball.position.y > 1f);
        Assert.Equal(new Vector3(ball.position.x, 0f, ball.position.z), shadow.position);
        Assert.True(shadow.localScale.x < 1f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ShooterWithNobodyInFrontKicksStraightAheadOncePerSecond()
    {
        int shots = 0;
        Ball ball = Host.Build(() =>
        {
            Ball b = MakeBall(new Vector3(0, 0.5f, 0.5f));
            b.onShoot.AddListener(() => shots++);
            Shooter shooter = At("Hero", Vector3.zero).gameObject.AddComponent<Shooter>();
            shooter.ball = b;
            return b;
        });
        Host.Frames(2);
        // The angle to +z must round to 0 at one decimal place, and the speed must lie between 14
        // and 16.
        Assert.Equal(0f, Vector3.Angle(Flat(ball.velocity), Vector3.forward), 1);
        Assert.InRange(ball.velocity.magnitude, 14f, 16f);
        // Putting the ball back in reach and stepping two frames checks that no second kick comes
        // that soon: the shot count stays 1.
        ball.transform.position = new Vector3(0, 0.5f, 0.5f);
        Host.Frames(2);
        Assert.Equal(1, shots);
    }

    [Fact]
    public void GoalKeeperGuardsItsBaseThenClearsTheBallTowardItsTarget()
    {
        Goal keeper = null;
        Ball ball = Host.Build(() =>
        {
            Ball b = MakeBall(new Vector3(0, 0.5f, 30));
            // The keeper starts 6 to the side of its base while the ball is far away at z = 30.
            // After 2 s it is expected near the base (x within 0–2.1) and the ball untouched.
            keeper = At("Keeper", new Vector3(6, 0, 0)).gameObject.AddComponent<Goal>();
            keeper.ball = b;
            keeper.basePosition = At("Base", Vector3.zero);
            keeper.shootAt = At("Field", new Vector3(0, 0, 40));
            return b;
        });
        Host.Run(2f);
        Assert.InRange(keeper.transform.position.x, 0f, 2.1f);
        Assert.Equal(Vector3.zero, ball.velocity);

        // With the ball near the goal, the clearance is awaited for up to 4 s. It must head toward
        // z = 40 within 5° and rise.
        ball.transform.position = new Vector3(2, 0.5f, 6);
        Host.RunUntil(() => ball.velocity.z > 5f, 4f);
        Assert.True(AngleToward(ball, ball.position, new Vector3(0, 0, 40)) < 5f);
        Assert.True(ball.velocity.y > 0f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FootCollidersPopOnAFastBallAndTellTheTalkAndWinLogic()
    {
        var log = new List<string>();
        Ball ball = null;
        FootColliders[] targets = Host.Build(() =>
        {
            ball = MakeBall(new Vector3(0, 0.5f, 0));
            PlayMakerFSM win = new GameObject("Win").AddComponent<PlayMakerFSM>().Recording("Win", log, "Activate");
            PlayMakerFSM talk = new GameObject("Talk").AddComponent<PlayMakerFSM>().Recording("Talk", log, "Enfant_01", "Enfant_02");
            return new[] { 5f, 10f, 15f }.Select(z =>
            {
                Transform t = At("Child", new Vector3(2, 1, z));
                t.gameObject.AddComponent<BoxCollider>();
                FootColliders target = t.gameObject.AddComponent<FootColliders>();
                // Three targets at z = 5, 10 and 15 each need a ball speed of at least 2 to pop.
                target.vitesseMinimum = 2f;
                target.particules = At("Confetti", t.position, t).gameObject;
                target.particules.SetActive(false);
                target.winLogic = win;
                target.logicTalk = talk;
                target.onPop = new UnityEvent();
                return target;
            }).ToArray();
        });
        Host.Step();
        var body = ball.GetComponent<Rigidbody>();
        ball.transform.position = new Vector3(2, 0.5f, 3.95f);
        // This speed is √2 ≈ 1.41, under the minimum of 2, so the first target must stay active.
        body.velocity = new Vector3(1f, 0, 1f);
        Host.Run(0.5f);
        Assert.True(targets[0].gameObject.activeSelf);

        foreach (FootColliders target in targets)
        {
            // Each shot starts 1.5 short in x and z at ball height 0.5, moving at about 14.1
            // diagonally into the target.
            ball.transform.position = target.transform.position - new Vector3(1.5f, 0.5f, 1.5f);
            body.velocity = new Vector3(10f, 0, 10f);
            Host.Run(0.3f);
            Assert.False(target.gameObject.activeSelf);
            Assert.True(target.particules.activeSelf);
        }
        // In the expected log, only the first two pops drive the talk FSM, while every pop
        // activates the win FSM.
        Assert.Equal(new[] { "Talk:Enfant_01", "Win:Activate", "Talk:Enfant_02", "Win:Activate", "Win:Activate" }, log);
        Assert.Empty(Host.Errors);
    }
}

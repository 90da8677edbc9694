/*
 * Builds crowd and follower scenes on the StandIn Host around one tagged Player transform created
 * in the constructor, and checks distances and positions after simulated time. It covers Crowd
 * agents fleeing, chasing, circling or staying still, CrowdWaitPlayer guides, SimpleCrowd spawning
 * and repelling, QueueLeuLeu lines, ScaryCharacter zones, Wiggle visibility and birds fleeing.
 * Helpers such as MakeCrowd, Motor, MakeSimpleCrowd and MakeScary wire private fields by name
 * through Set.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class CrowdTests
{
    /// <summary>
    /// Shared target for every helper: the crowd focus point, the guides' player and the
    /// SimpleCrowd's rigidbody owner.
    /// </summary>
    readonly Transform m_player;

    public CrowdTests()
    {
        Host.Reset();
        m_player = Host.Build(() => new GameObject("Player") { tag = "Player" }.transform);
    }

    /// <summary>
    /// Horizontal distance between two transforms, with height ignored; Distances rounds it.
    /// </summary>
    static float Flat(Transform a, Transform b) { Vector3 d = a.position - b.position; d.y = 0f; return d.magnitude; }

    /// <summary>
    /// Each position becomes a CrowdAgent parented to the crowd, with a Body child that carries the
    /// animator controller. The agent list and the settings, which point at m_player, are set by
    /// field name.
    /// </summary>
    Crowd MakeCrowd(CrowdAgentSettings.Behaviour behaviour, params Vector3[] positions)
    {
        return Host.Build(() =>
        {
            var agents = new List<GenericAgent>();
            var crowd = new GameObject("Crowd").AddComponent<Crowd>();
            foreach (Vector3 p in positions)
            {
                var go = new GameObject("Agent");
                go.transform.SetParent(crowd.transform);
                go.transform.position = p;
                agents.Add(go.AddComponent<CrowdAgent>());
                var body = new GameObject("Body");
                body.transform.SetParent(go.transform, false);
                body.AddComponent<CrowdAgentAnimatorController>();
            }
            return crowd.Set("m_agents", agents)
                .Set("m_settings", new CrowdAgentSettings { focusPoint = m_player, behaviour = behaviour });
        });
    }

    [Fact]
    public void CrowdFleesAndChasesThePlayerThenPauses()
    {
        // With Both, the agent 3 units away flees and the one 20 units away closes in. After 4.5
        // seconds both are expected 6 to 10 units from the player.
        Crowd crowd = MakeCrowd(CrowdAgentSettings.Behaviour.Both, new Vector3(0, 0, 3), new Vector3(0, 0, -20));
        // Sorted by index so that agents[1] and its body animator are picked the same way on every
        // run.
        CrowdAgent[] agents = Object.FindObjectsOfType<CrowdAgent>().OrderBy(a => a.index).ToArray();
        Animator body = agents[1].GetComponentInChildren<Animator>();
        Host.Run(0.5f);
        Assert.True(body.GetFloat("Speed") > 1f);
        Host.Run(4f);
        Assert.InRange(Flat(agents[0].transform, m_player), 6f, 10f);
        Assert.InRange(Flat(agents[1].transform, m_player), 6f, 10f);

        // While paused, the agent keeps its place even though the player moves 30 units, and its
        // Pause flag is set.
        crowd.SetPause(true);
        Vector3 held = agents[1].transform.position;
        m_player.position = new Vector3(0, 0, -30);
        Host.Run(1f);
        Assert.Equal(held, agents[1].transform.position);
        Assert.True(body.GetBool("Pause"));
        Assert.Empty(Host.Errors);
    }
    float[] Distances(Crowd crowd)
    {
        return crowd.GetComponentsInChildren<CrowdAgent>().Select(a => Mathf.Round(Flat(a.transform, m_player))).ToArray();
    }

    /// <summary>
    /// Worked distances after 5 seconds: fleeing moves the near agent from 3 to 6 and leaves the
    /// far one at 20. Chasing leaves 3 and brings 20 down to 10. SetImmobile keeps 3 and 20. The
    /// circling agents start about 20 and 20.4 away and end 6 to 10 away.
    /// </summary>
    [Fact]
    public void EachBehaviourFleesChasesCirclesOrStays()
    {
        var near = new Vector3(0, 0, 3);
        var far = new Vector3(0, 0, 20);
        Crowd fleeing = MakeCrowd(CrowdAgentSettings.Behaviour.Fleeing, near, far);
        Crowd chasing = MakeCrowd(CrowdAgentSettings.Behaviour.Chasing, near, far);
        Crowd immobile = MakeCrowd(CrowdAgentSettings.Behaviour.Both, near, far);
        Crowd circle = MakeCrowd(CrowdAgentSettings.Behaviour.Circle, far, far + Vector3.right * 4);
        immobile.SetImmobile();
        Host.Run(5f);
        Assert.Equal(new[] { 6f, 20f }, Distances(fleeing));
        Assert.Equal(new[] { 3f, 10f }, Distances(chasing));
        Assert.Equal(new[] { 3f, 20f }, Distances(immobile));
        Assert.All(Distances(circle), d => Assert.InRange(d, 6f, 10f));
    }

    /// <summary>
    /// A CharacterMotor on a NavMeshAgent with a 0.5 stopping distance, wired by field name, plus
    /// an Animator.
    /// </summary>
    static CharacterMotor Motor(string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
        agent.stoppingDistance = 0.5f;
        CharacterMotor motor = go.AddComponent<CharacterMotor>().Set("m_agent", agent);
        motor.m_animator = go.AddComponent<Animator>();
        return motor;
    }

    [Fact]
    public void CrowdWaitPlayerLeadsAheadAndComesBackForALaggingPlayer()
    {
        // Two guides start at (0,0,1) and (1,0,1), with the end point 50 units ahead and a maximum
        // distance of 5 from the player. They are expected to lead toward the end yet wait 3 to 5
        // units ahead of a player standing at the origin.
        NavMeshAgent[] agents = Host.Build(() =>
        {
            var wait = new GameObject("Wait").AddComponent<CrowdWaitPlayer>();
            wait.agents = new[] { 0f, 1f }.Select(x => new GameObject("Guide").AddComponent<NavMeshAgent>()).ToArray();
            for (int i = 0; i < 2; i++) wait.agents[i].transform.position = new Vector3(i, 0, 1);
            wait.player = m_player;
            wait.endDestination = new GameObject("End").transform;
            wait.endDestination.position = new Vector3(0, 0, 50);
            wait.maxDistFromPlayer = 5f;
            return wait.agents;
        });
        Host.Run(4f);
        Assert.All(agents, a => Assert.InRange(a.transform.position.z, 3f, 5f));

        // When the player drops back to z=-30, the guides turn around and pass z=-5 within 4
        // seconds.
        m_player.position = new Vector3(0, 0, -30);
        Host.Run(4f);
        Assert.All(agents, a => Assert.True(a.transform.position.z < -5f));
        Assert.Empty(Host.Errors);
    }

    SimpleCrowd MakeSimpleCrowd(Vector3 position, SimpleCrowd.CrowdShape shape)
    {
        // An empty prefab; only the count and placement of its copies matter.
        GameObject member = Host.Prefab("Member", g => { });
        return Host.Build(() =>
        {
            // The first call per test adds the player's Rigidbody and a single GameCamera. Later
            // calls find the camera and reuse both.
            if (Object.FindObjectOfType<GameCamera>() == null)
            {
                Rigidbody body = m_player.gameObject.AddComponent<Rigidbody>();
                body.useGravity = false;
                var camera = new GameObject("Camera").AddComponent<Camera>();
                camera.orthographicSize = 10f;
                camera.transform.SetParent(new GameObject("GameCamera").AddComponent<GameCamera>().transform);
            }
            var crowd = new GameObject("Crowd").AddComponent<SimpleCrowd>();
            crowd.transform.position = position;
            crowd.crowdShape = shape;
            // With density 5 and a size of (2,3), the sphere test expects (int)(π·3·3·5/10) =
            // (int)14.14 = 14 members, each within 3 units of the centre.
            crowd.crowdSize = new Vector2(2f, 3f);
            crowd.crowdPrefabs = new[] { member };
            crowd.density = 5f;
            crowd.repelPower = 1f;
            crowd.player = m_player.GetComponent<Rigidbody>();
            return crowd;
        });
    }

    /// <summary>
    /// Spawned members are the crowd's direct children.
    /// </summary>
    static Transform[] Members(SimpleCrowd crowd) { return crowd.transform.Cast<Transform>().ToArray(); }

    [Fact]
    public void SimpleCrowdSpawnsMembersThatMakeWayAndRepelThePlayer()
    {
        SimpleCrowd crowd = MakeSimpleCrowd(new Vector3(0, 0, 10), SimpleCrowd.CrowdShape.Sphere);
        Host.Step();
        Transform[] members = Members(crowd);
        Assert.Equal((int)(Mathf.PI * 3f * 3f * 5f / 10f), members.Length);
        Assert.All(members, m => Assert.InRange((m.position - crowd.transform.position).magnitude, 0f, 3f));

        // Placing the player at z=9, inside the crowd centred at z=10, should push it below z=7
        // with a negative z velocity after 2 seconds.
        m_player.position = new Vector3(0, 0, 9);
        Host.Run(2f);
        Assert.True(m_player.position.z < 7f);
        Assert.True(m_player.GetComponent<Rigidbody>().velocity.z < 0f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SimpleCrowdPullsMembersBackIntoItsShapeWhileSeen()
    {
        SimpleCrowd sphere = MakeSimpleCrowd(new Vector3(0, 0, 10), SimpleCrowd.CrowdShape.Sphere);
        SimpleCrowd rectangle = MakeSimpleCrowd(new Vector3(-10, 0, 0), SimpleCrowd.CrowdShape.Rectangle);
        // The crowd at z=200 is expected to leave its members untouched, unlike the two nearby
        // ones.
        SimpleCrowd unseen = MakeSimpleCrowd(new Vector3(0, 0, 200), SimpleCrowd.CrowdShape.Sphere);
        Host.Step();
        Vector3[] unseenAt = Members(unseen).Select(m => m.position).ToArray();
        // Shifting the two crowds by 4 units leaves their members outside the shape. After 12
        // seconds the sphere's members are within 4 units of the new centre, and the rectangle's
        // lie in an x band around its new centre, -6.
        sphere.transform.position += new Vector3(0, 0, 4);
        rectangle.transform.position += new Vector3(4, 0, 0);
        Host.Run(12f);

        Assert.All(Members(sphere), m => Assert.InRange((m.position - sphere.transform.position).magnitude, 0f, 4f));
        Assert.All(Members(rectangle), m => Assert.InRange(m.position.x, -8.1f, -3.9f));
        Assert.Equal(unseenAt, Members(unseen).Select(m => m.position));
    }

    [Fact]
    public void QueueLeuLeuLinesFollowersUpBehindTheLeader()
    {
        NavMeshAgent leader = null;
        CharacterMotor[] followers = Host.Build(() =>
        {
            leader = new GameObject("Leader").AddComponent<NavMeshAgent>();
            CharacterMotor[] motors = { Motor("First", new Vector3(3, 0, 0)), Motor("Second", new Vector3(6, 0, 0)) };
            new GameObject("Queue").AddComponent<QueueLeuLeu>().followers = new List<NavMeshAgent> { leader, motors[0].GetComponent<NavMeshAgent>(), motors[1].GetComponent<NavMeshAgent>() };
            return motors;
        });
        Host.Step();
        leader.SetDestination(new Vector3(0, 0, 30));
        Host.Run(12f);
        Assert.InRange(followers[0].transform.position.z, 24f, 25.5f);
        Assert.InRange(followers[1].transform.position.z, 19f, 20.5f);
        Assert.All(followers, f => Assert.InRange(f.transform.position.x, -0.5f, 0.5f));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void QueueLeuLeuSendsAFollowerBesideTheLeaderBehindItAndDropsRemovedOnes()
    {
        QueueLeuLeu queue = null;
        CharacterMotor[] followers = Host.Build(() =>
        {
            var leader = new GameObject("Leader").AddComponent<NavMeshAgent>();
            CharacterMotor[] motors = { Motor("Beside", new Vector3(3, 0, 0)), Motor("Last", new Vector3(0, 0, -20)) };
            queue = new GameObject("Queue").AddComponent<QueueLeuLeu>();
            queue.followers = new List<NavMeshAgent> { leader, motors[0].GetComponent<NavMeshAgent>(), motors[1].GetComponent<NavMeshAgent>() };
            return motors;
        });
        // The removed follower is never moved and stays at (0,0,-20). The remaining one starts
        // beside the leader and must end behind it: z below -3 and |x/z| under 0.27, within about
        // 15° of straight behind.
        queue.RemoveFollower(followers[1].GetComponent<NavMeshAgent>());
        Host.Run(5f);
        Vector3 behind = followers[0].transform.position;
        Assert.True(behind.z < -3f && Mathf.Abs(behind.x / behind.z) < 0.27f);
        Assert.Equal(new Vector3(0, 0, -20), followers[1].transform.position);
    }

    /// <summary>
    /// The scary object stays at the origin facing +z. When events is null, the enter and exit
    /// labels go to a list nobody reads.
    /// </summary>
    ScaryCharacter MakeScary(CharacterMotor flee, ScaryCharacter.DetectionType detection, List<string> events = null)
    {
        events = events ?? new List<string>();
        var scary = new GameObject("Scary").AddComponent<ScaryCharacter>();
        scary.characterScary = scary.transform;
        scary.characterFlee = flee;
        scary.detectionType = detection;
        scary.OnEnterZone = events.Logging("enter");
        scary.OnExitZone = events.Logging("exit");
        return scary;
    }

    [Fact]
    public void ScaryCharacterPushesThePlayerOutOfItsZone()
    {
        var events = new List<string>();
        CharacterMotor player = Host.Build(() =>
        {
            // A hero at z=0.5 starts inside the rectangle zone and is pushed out to z 2–3.
            // Entering and leaving fire in that order.
            CharacterMotor motor = Motor("Hero", new Vector3(0, 0, 0.5f));
            MakeScary(motor, ScaryCharacter.DetectionType.Rect, events);
            return motor;
        });
        Host.Run(2f);
        Assert.InRange(player.transform.position.z, 2f, 3f);
        Assert.Equal(new[] { "enter", "exit" }, events);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ScaryCharacterScaresOnlyWithinItsDistanceAndCone()
    {
        CharacterMotor[] heroes = Host.Build(() =>
        {
            // Each hero gets its own scary object at the origin. (1,0,1), about 1.41 away in
            // front, is scared; (0,0,-1) behind and (0,0,3) too far keep their positions.
            CharacterMotor[] motors = { Motor("Inside", new Vector3(1, 0, 1)), Motor("Behind", new Vector3(0, 0, -1)), Motor("Far", new Vector3(0, 0, 3)) };
            foreach (CharacterMotor m in motors) MakeScary(m, ScaryCharacter.DetectionType.Circle);
            return motors;
        });
        Host.Run(2f);
        Assert.True(heroes[0].transform.position.z > 2f);
        Assert.Equal(new Vector3(0, 0, -1), heroes[1].transform.position);
        Assert.Equal(new Vector3(0, 0, 3), heroes[2].transform.position);
    }

    [Fact]
    public void WiggleDriftsAndScalesItsTargetOnlyWhileVisible()
    {
        Camera camera = null;
        Wiggle wiggle = Host.Build(() =>
        {
            // From z=-10 the camera faces the leaf at the origin. Moving it to z=10 later puts the
            // leaf behind it, and from then on the wiggle holds the leaf still.
            camera = new GameObject("Camera").AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 0, -10);
            var target = new GameObject("Leaf");
            target.AddComponent<MeshRenderer>();
            target.transform.SetParent(new GameObject("Tree").transform);
            Wiggle w = target.transform.parent.gameObject.AddComponent<Wiggle>();
            w.moveTarget = target.transform;
            // The scene's updater wakes after the wiggle.
            new GameObject("Wiggle updater").AddComponent<WiggleUpdater>();
            return w;
        });
        Host.Run(3f);
        Transform leaf = wiggle.moveTarget;
        Assert.NotEqual(Vector3.zero, leaf.localPosition);
        // While visible, the leaf drifts up to 1 unit from its rest place and scales between 0.75
        // and 1.25.
        Assert.InRange(leaf.localPosition.magnitude, 0f, 1f);
        Assert.InRange(leaf.localScale.x, 0.75f, 1.25f);

        camera.transform.position = new Vector3(0, 0, 10);
        Vector3 held = leaf.localPosition;
        Host.Run(1f);
        Assert.Equal(held, leaf.localPosition);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BirdsFleeFromTheNearPlayerAndFromCrows()
    {
        lb_Bird[] birds = Host.Build(() =>
        {
            // The sparrow's scare child sits at its position. With the player at the origin, 2
            // units away, the sparrow stays; at z=1.6, 0.4 units away, it flees.
            lb_Bird sparrow = new GameObject("Sparrow").AddComponent<lb_Bird>();
            sparrow.transform.position = new Vector3(0, 0, 2);
            new GameObject("Scare").AddComponent<CustomScareBird>().transform.SetParent(sparrow.transform, false);

            // The pigeon is tagged lb_bird and carries a trigger. Moving it to (10,0,2) puts it 1
            // unit from the crow, whose collider has radius 1, so the crow makes it flee.
            lb_Bird pigeon = new GameObject("Pigeon") { tag = "lb_bird" }.AddComponent<lb_Bird>();
            pigeon.transform.position = new Vector3(10, 0, 0);
            pigeon.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            GameObject crow = new GameObject("Crow");
            crow.transform.position = new Vector3(10, 0, 3);
            crow.AddComponent<Rigidbody>().isKinematic = true;
            crow.AddComponent<SphereCollider>().radius = 1f;
            crow.AddComponent<lb_CrowProximity>();
            return new[] { sparrow, pigeon };
        });
        Host.Run(1f);
        Assert.False(birds[0].fleeing);
        Assert.False(birds[1].fleeing);

        m_player.position = new Vector3(0, 0, 1.6f);
        birds[1].transform.position = new Vector3(10, 0, 2);
        Host.Run(1f);
        Assert.True(birds[0].fleeing);
        Assert.True(birds[1].fleeing);
        Assert.Empty(Host.Errors);
    }
}

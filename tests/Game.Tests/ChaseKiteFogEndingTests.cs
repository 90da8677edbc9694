using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class ChaseKiteFogEndingTests
{
    readonly List<string> m_events = new List<string>();

    public ChaseKiteFogEndingTests() { Host.Reset(); }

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
                t.playerDetectionRange = 3f;
                return t;
            }).ToArray();
            return r;
        });
    }

    [Fact]
    public void TheRabbitRunsToABurrowAwayFromThePlayerHidesLeavesAndIsCaught()
    {
        RabbitBehaviour rabbit = Rabbit(new Vector3(0, 0, -3), new Vector3(0, 0, 6), new Vector3(10, 0, -3));
        PlayerController player = rabbit.player;
        Host.Run(2f);
        Assert.True(rabbit.terriers[0].containRabbit);
        Assert.False(rabbit.renderer.enabled);
        Assert.Equal(new[] { "Rabbit:RabbitDig" }, m_events);

        Host.Run(2f);
        Assert.False(rabbit.terriers[0].containRabbit);
        Assert.True(rabbit.renderer.enabled);
        Assert.True(Vector3.Distance(rabbit.transform.position, rabbit.terriers[1].transform.position) < Vector3.Distance(new Vector3(0, 0, 6), rabbit.terriers[1].transform.position));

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
        RabbitBehaviour rabbit = Rabbit(new Vector3(0, 0, 5), new Vector3(0, 0, 6), new Vector3(-150, 0, 0));
        Host.Run(1f);
        Assert.InRange(rabbit.transform.position.z, -4f, -1.5f);
        Assert.InRange(rabbit.transform.position.x, -0.1f, 0.1f);

        rabbit.terriers[1].transform.position = rabbit.transform.position + new Vector3(-5, 0, 0);
        Host.Run(2f);
        Assert.True(rabbit.terriers[1].containRabbit);
        Assert.False(rabbit.terriers[0].containRabbit);
        Assert.Equal(-1f, rabbit.terriers[0].attractivity);
    }

    static float Flat(Vector3 a, Vector3 b) { a.y = b.y; return Vector3.Distance(a, b); }

    [Fact]
    public void TheKiteFollowsTheWalkerOnItsStringAndFeelsTheObstaclesItCrosses()
    {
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
            k.yDistance = 4f;
            k.meshGo = new GameObject("Mesh");
            k.meshGo.transform.SetParent(go.transform);
            k.particules = new GameObject("String");
            k.particules.AddComponent<ParticleSystem>();
            var tree = new GameObject("Tree") { tag = "KiteCollide" };
            tree.transform.position = new Vector3(22, 5, 0);
            tree.AddComponent<BoxCollider>().size = new Vector3(2, 10, 2);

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

        for (int i = 0; i < 300; i++)
        {
            hand.parent.position += new Vector3(0.05f, 0, 0);
            Host.Step();
        }
        Assert.InRange(Flat(kite.transform.position, hand.position), 4f, 9f);
        Assert.True(kite.transform.position.x < hand.position.x);
        Assert.InRange(kite.transform.position.y, 4f, 6f);
        ParticleSystem line = kite.particules.GetComponent<ParticleSystem>();
        Assert.Equal(Vector3.Distance(kite.particules.transform.position, kite.transform.position), line.startSpeed, 3);
        Assert.Equal(new Vector3(10, 0, 0), GameObject.Find("RibbonKite").transform.position);

        for (int i = 0; i < 400 && kite.collidersApplyingForces.Count == 0; i++)
        {
            hand.parent.position += new Vector3(0.05f, 0, 0);
            Host.Step();
        }
        Assert.Equal("Tree", kite.collidersApplyingForces.Single().go.name);
        for (int i = 0; i < 300; i++)
        {
            hand.parent.position += new Vector3(0.05f, 0, 0);
            Host.Step();
        }
        Assert.Empty(kite.collidersApplyingForces);
        Assert.Empty(Host.Errors);
    }
}

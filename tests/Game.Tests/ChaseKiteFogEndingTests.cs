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
}

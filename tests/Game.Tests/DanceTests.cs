/*
 * Checks that an ActiviteDanse pairs up its Danseur components, sends each pair from its wait spot
 * to its dance spot, and then either ends once six pairs dance or sends a pair back to wait.
 * Activity builds the whole scene inside Host.Build. Each dancer gets its own human with a
 * disabled NavMeshAgent, an obstacle, an animator and a motor, and the end event is logged into
 * m_events. Each test then advances Host time and reads the state of the dancers, the pairs and
 * the activity.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class DanceTests
{
    /// <summary>
    /// Collects the "end" entries that onEndActivite logs, so an empty list means the activity has
    /// not ended yet.
    /// </summary>
    readonly List<string> m_events = new List<string>();

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a freshly reset Host.
    /// </summary>
    public DanceTests() { Host.Reset(); }

    static Transform Spot(string name, Vector3 position)
    {
        var t = new GameObject(name).transform;
        t.position = position;
        return t;
    }

    ActiviteDanse Activity(int pairs, Vector2 wait, Vector2 dance)
    {
        return Host.Build(() =>
        {
            var activity = new GameObject("Dance").AddComponent<ActiviteDanse>();
            activity.waitDuration = wait;
            activity.danceDuration = dance;
            activity.onEndActivite = m_events.Logging("end");
            // Makes pairs * 2 dancers. Dancer i stands at x = 2i and has its floor spot 5 units
            // further on z, so with 2 pairs the humans start at x 0, 2, 4 and 6.
            activity.danseurs = Enumerable.Range(0, pairs * 2).Select(i =>
            {
                var dancer = new GameObject("Dancer" + i).AddComponent<Danseur>();
                var human = new GameObject("Human");
                human.transform.SetParent(dancer.transform);
                human.transform.position = new Vector3(i * 2, 0, 0);
                NavMeshAgent agent = human.AddComponent<NavMeshAgent>();
                // The agent starts disabled, which is the same state the second test expects once
                // a dancer is waiting again.
                agent.enabled = false;
                human.AddComponent<NavMeshObstacle>();
                dancer.human = human;
                dancer.animator = human.AddComponent<Animator>();
                // Set writes this agent into the motor's m_agent field, so the motor and the human
                // share one agent.
                dancer.characterMotor = human.AddComponent<CharacterMotor>().Set("m_agent", agent);
                dancer.characterMotor.m_animator = dancer.animator;
                // The wait spot sits exactly where the human starts, which is the point the second
                // test measures its return against.
                dancer.posWait = Spot("Wait", human.transform.position);
                dancer.posDance = Spot("Floor", new Vector3(i * 2, 0, 5));
                return dancer;
            }).ToArray();
            return activity;
        });
    }

    [Fact]
    public void PairsGoDanceAndTheActivityEndsWhenSixPairsDance()
    {
        // Twelve dancers, a one-second wait and a hundred-second dance, so no pair leaves the
        // floor during this test.
        ActiviteDanse activity = Activity(6, new Vector2(1, 1), new Vector2(100, 100));
        Host.Step();
        Assert.Equal(6, activity.binomes.Count);
        // Dancers 2 and 3 share one pair, so pairs are formed from consecutive indexes, in order.
        Assert.Same(activity.danseurs[3].binome, activity.danseurs[2].binome);
        Assert.Equal(new[] { activity.danseurs[2], activity.danseurs[3] }, activity.danseurs[2].binome.danseurs);

        // After 1.5 s the one-second wait is over, so every dancer is heading to the floor and no
        // end has fired yet.
        Host.Run(1.5f);
        Assert.All(activity.danseurs, d => Assert.Equal(Danseur.State.GoingToDance, d.state));
        Assert.Empty(m_events);
        // The end fires only once all six pairs dance, and by then the activity has disabled
        // itself.
        Host.RunUntil(() => m_events.Count > 0, 5f);
        Assert.All(activity.danseurs, d => Assert.True(d.animator.GetBool("Dance")));
        Assert.All(activity.binomes, b => Assert.Equal(Binome.State.Dance, b.state));
        Assert.False(activity.enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void APairDancesForItsTimeThenWalksBackAndWaitsBehindAnObstacle()
    {
        // Two pairs with one-second wait and dance times. Pair 0 is still moving at 2.2 s, dances
        // at 2.8 s, and by 5.3 s has finished its second of dancing and walked back to wait.
        ActiviteDanse activity = Activity(2, new Vector2(1, 1), new Vector2(1, 1));
        Host.Run(2.2f);
        Assert.Equal(Binome.State.Move, activity.binomes[0].state);
        Host.Run(0.6f);
        Assert.Equal(Binome.State.Dance, activity.binomes[0].state);
        Host.Run(2.5f);
        Danseur dancer = activity.danseurs[0];
        Assert.Equal(Danseur.State.Waiting, dancer.state);
        Assert.Equal(Binome.State.Wait, activity.binomes[0].state);
        Assert.False(dancer.animator.GetBool("Dance"));
        // A waiting dancer has its agent off and its obstacle on, stands within 0.2 of its wait
        // spot, and with only two pairs no end is logged.
        Assert.False(dancer.human.GetComponent<NavMeshAgent>().enabled);
        Assert.True(dancer.human.GetComponent<NavMeshObstacle>().enabled);
        Assert.True(Vector3.Distance(dancer.human.transform.position, dancer.posWait.position) < 0.2f);
        Assert.Empty(m_events);
        Assert.True(activity.enabled);
    }
}
